/*
 * Keeps a local SQLite file in the personal folder and fills its tables from POST requests to
 * three server path prefixes on one base address. Most download methods follow one shape: send
 * form parameters with an operacion or movil value, reject a blank or non-200 answer, deserialize
 * a JSON list, then empty the matching table and insert the new rows, so each download replaces
 * the old rows rather than merging with them. The cart lives in the carrito column of the two
 * product tables, so cart readers and totals depend on those rows surviving. Several reads need an
 * earlier call: the rating methods need insertarTiendaActiva, and the supplier catalogue methods
 * need logueo and a dba value. The tables must also already exist, which createDatabase ensures.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using SQLite;

namespace solnoTra
{
    public class md_carrito
    {
        /// <summary>
        /// Base address for every RestClient here, read once per instance from the IPSERVIDOR
        /// environment variable; when the variable is unset a fixed default is used instead.
        /// </summary>
        private string ipservidor = System.Environment.GetEnvironmentVariable("IPSERVIDOR") ?? "http://203.0.113.10";
        
        /// <summary>
        /// Path prefixes appended to the base address: urlServidorP fronts the login, supplier
        /// catalogue and client calls, urlServidor fronts the store, product, category and rating
        /// calls, and urlPagos is only exposed through its getter.
        /// </summary>
        private string urlServidorP = "/solnotraProveedores";
        private string urlPagos = "/solnoTraRecarga";
        private string urlServidor = "/solnoTraDBv2";
        /// <summary>
        /// Static initialisers run in declaration order, so docsFolder is already set when
        /// pathToDatabase combines it with the file name below.
        /// </summary>
        private static string docsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        public string geIpServidor()
        {
            return ipservidor;
        }

        public string getUrlServidor()
        {
            return this.urlServidor;
        }

        public string getUrlServidorP()
        {
            return this.urlServidorP;
        }

        public string getUrlPagos()
        {
            return this.urlPagos;
        }


        /// <summary>
        /// Shared by the instance connection and by the connections opened inside the async
        /// callbacks, so all of them read and write the same database file.
        /// </summary>
        private static string pathToDatabase = System.IO.Path.Combine(docsFolder, "tienda.db");

        /// <summary>
        /// Each md_carrito opens its own connection when constructed, and every synchronous method
        /// goes through it; nothing here closes it.
        /// </summary>
        SQLiteConnection db = new SQLiteConnection(pathToDatabase, false);

        public md_carrito()
        {

        }

        /// <summary>
        /// Keeps at most one token: the table is emptied first, so getToken's LastOrDefault finds
        /// the one just stored. The delete runs before the try, so an SQLiteException from it
        /// reaches the caller instead of becoming the error text.
        /// </summary>
        public string insertarToken(string token)
        {
            cls_token config = new cls_token();
            config.token = token;
            db.DeleteAll<cls_token>();
            try
            {
                // Insert returns the number of rows added; when it reports a row, the same object
                // is written again with Update, which matches by primary key. The other single-row
                // and list savers below repeat this step.
                if (db.Insert(config) != 0)
                {
                    db.Update(config);
                }
                return "Insertamos el Token";
            }
            catch (SQLiteException err)
            {
                return "Error al Insertar el Token " + err.Message;
            }
        }

        public string getToken()
        {
            // Null when no token has been stored, because of the null-conditional on
            // LastOrDefault.
            return db.Table<cls_token>().LastOrDefault()?.token;
        }


        /// <summary>
        /// Needs an active store saved through insertarTiendaActiva: with none, getTiendaActiva
        /// gives null and reading idtienda throws. Returns true for any non-blank answer with
        /// status 200, whatever the body says.
        /// </summary>
        public bool enviarCalificacion(float calificacion, string comentario)
        {
            var tiendaActiva = getTiendaActiva();

            var client = new RestClient(geIpServidor());
            var request = new RestRequest(getUrlServidor()+ "/Calificaciones.php", Method.POST);
            request.AddParameter("idtienda", tiendaActiva.idtienda);
            request.AddParameter("db", tiendaActiva.db);
            request.AddParameter("calificacion", calificacion);
            request.AddParameter("comentario", comentario);
            request.AddParameter("operacion", "regCalificacion");

            request.RequestFormat = DataFormat.Json;

            IRestResponse response = client.Execute(request);

            if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
            {
                Console.WriteLine("Disculpe, algo inesperado a sucedido " + response.Content);
                return false;
            }

            Console.WriteLine(response.Content);
            return true;
        }

        /// <summary>
        /// Downloads the ratings of the active store and replaces the cls_calificaciones table with
        /// them. Returns false on a blank or non-200 answer, leaving the old rows, or on a database
        /// error. Like enviarCalificacion, it needs an active store.
        /// </summary>
        public bool getComentarios(){
            var tiendaActiva = getTiendaActiva();

            var client = new RestClient(geIpServidor());
            var request = new RestRequest(getUrlServidor()+ "/Calificaciones.php", Method.POST);
            request.AddParameter("idtienda", tiendaActiva.idtienda);
            request.AddParameter("db", tiendaActiva.db);
            request.AddParameter("operacion", "getComentarios");

            request.RequestFormat = DataFormat.Json;

            IRestResponse response = client.Execute(request);

            if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
            {
                Console.WriteLine("Disculpe, algo inesperado a sucedido " + response.Content);
                return false;
            }

			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();


			// Deserialization sits outside the try, and the catch only takes SQLiteException, so a
			// parse failure propagates to the caller instead of returning false.
			List<cls_calificaciones> response_Deserialized = deserial.Deserialize<List<cls_calificaciones>>(response);

			try
			{
                // The table is emptied before the insert, so if the insert then fails the table is
                // left empty.
                db.DeleteAll<cls_calificaciones>();

				if (db.InsertAll(response_Deserialized) != 0)
				{
					db.UpdateAll(response_Deserialized);
				}
                return true;
			}
			catch (SQLiteException error)
			{
				Console.WriteLine("{0}", error.Message);
                return false;
			}
		
		}

        /// <summary>
        /// Sends only the db value and never parses the answer. It returns 1 when a non-blank 200
        /// answer was received and logged, and -1 for a blank or failed one. Nothing is stored
        /// locally.
        /// </summary>
        public int getCalificaciones(string db)
        {
            var client = new RestClient(geIpServidor());
            var request = new RestRequest(getUrlServidor()+ "/Calificaciones.php", Method.POST);
            request.AddParameter("db", db);
            request.AddParameter("operacion", "getCalificacion");
            request.RequestFormat = DataFormat.Json;
            //Ejecutamos
            IRestResponse response = client.Execute(request);
            Console.WriteLine("Esto trajo estsa Mierda: {0}", response.Content);

			if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
			{
				Console.WriteLine("Disculpe, algo inesperado a sucedido " + response.Content);
				return -1;
			}

            String responsee = response.Content;
            Console.WriteLine("{0}", responsee);

            return 1;   
        }

		/// <summary>
		/// Drops seven tables and then creates all fifteen. The dropped ones come back empty.
		/// Tables that are only created, such as cls_ventas, cls_clientes, cls_perfil or
		/// cls_pedido_guardado, keep their rows, because CreateTable leaves an existing table in
		/// place. An SQLiteException stops the sequence part way and its message is returned
		/// instead of the success text.
		/// </summary>
		public string createDatabase()
		{
			try
			{
				// The drops must come before the creates; in the opposite order the drops would
				// remove the freshly created tables and leave them missing.
				db.DropTable<cls_categorias>();
				db.DropTable<cls_productos>();
				db.DropTable<cls_tiendas>();
                db.DropTable<cls_tienda_activa>();
                db.DropTable<cls_errores>();
                db.DropTable<cls_calificaciones>();
                db.DropTable<cls_token>();

                db.CreateTable<cls_ventas>();
				db.CreateTable<cls_clientes>();
                db.CreateTable<cls_tienda_activa>();
                db.CreateTable<cls_tiendas>();
                db.CreateTable<cls_token>();
                db.CreateTable<cls_calificaciones>();
				db.CreateTable<cls_categorias>();
				db.CreateTable<cls_productos>();
				db.CreateTable<cls_perfil>();
				db.CreateTable<cls_proveedores>();
				db.CreateTable<cls_vendedor>();
				db.CreateTable<cls_categorias_proveedor>();
				db.CreateTable<cls_productos_proveedor>();
				db.CreateTable<cls_pedido_guardado>();
                db.CreateTable<cls_errores>();
				return "Base de datos Creada";
			}
			catch (SQLiteException error)
			{
				return error.Message;
			}
		}
                
        /// <summary>
        /// Seeds cls_categorias from a fixed list, pairing each idCategoria with a drawable
        /// resource for its image. getCategoriasNew replaces the same table from the server, so
        /// whichever of the two runs last decides the stored categories.
        /// </summary>
        public string insertarCategorias()
        {
            Console.WriteLine("Insetamos las categorias.....");
            
			List<cls_categorias> listCategorias = new List<cls_categorias>()
			{
                new cls_categorias{idCategoria=7,nombreCategoria="Pollo, Carne y Pescado",descripcion="Productos Frescos",DrawableId= Resource.Drawable.categoria_carne},
                new cls_categorias { idCategoria = 8, nombreCategoria = "Congelados y Refrigerados", descripcion = "Deguste su paladar", DrawableId = Resource.Drawable.categoria_congelados },
                new cls_categorias { idCategoria = 9, nombreCategoria = "Licores", descripcion = "100% Originales", DrawableId = Resource.Drawable.categoria_licores },
                new cls_categorias { idCategoria = 10, nombreCategoria = "Panaderia", descripcion = "Panes Frescos y Empacados", DrawableId = Resource.Drawable.categoria_panaderia },
                new cls_categorias { idCategoria = 11, nombreCategoria = "Frutas y Verduras", descripcion = "Del Campo a sus Manos", DrawableId = Resource.Drawable.categoria_frutas_verduras },
                new cls_categorias { idCategoria = 12, nombreCategoria = "Salud y Belleza", descripcion = "Productos de la mejor Calidad", DrawableId = Resource.Drawable.categoria_salud_belleza },
                new cls_categorias { idCategoria = 13, nombreCategoria = "Linea Bebe", descripcion = "Las mejores Marcas", DrawableId = Resource.Drawable.categoria_linea_bebe },
                new cls_categorias { idCategoria = 14, nombreCategoria = "Dulces y Confites", descripcion = "", DrawableId = Resource.Drawable.categoria_dulces_confites },
                new cls_categorias { idCategoria = 15, nombreCategoria = "Limpieza del Hogar", descripcion = "", DrawableId = Resource.Drawable.categoria_limpieza_hogar },
				new cls_categorias { idCategoria = 18, nombreCategoria = "Aseo personal", descripcion = "", DrawableId = Resource.Drawable.categoria_aseo_personal },
				new cls_categorias { idCategoria = 19, nombreCategoria = "Alimentos Enlatados", descripcion = "", DrawableId = Resource.Drawable.categoria_enlatados },
				new cls_categorias { idCategoria = 20, nombreCategoria = "Despensa", descripcion = "", DrawableId = Resource.Drawable.categoria_despensa },
				new cls_categorias { idCategoria = 21, nombreCategoria = "Bebidas", descripcion = "", DrawableId = Resource.Drawable.categoria_bebidas },
				new cls_categorias { idCategoria = 22, nombreCategoria = "Productos para Mascotas", descripcion = "", DrawableId = Resource.Drawable.categoria_mascotas },
				new cls_categorias { idCategoria = 23, nombreCategoria = "Otros", descripcion = "Silicona Protectora, Velas", DrawableId = Resource.Drawable.categoria_otros },
				new cls_categorias { idCategoria = 24, nombreCategoria = "Productos Lacteos", descripcion = "", DrawableId = Resource.Drawable.categoria_lacteos },
                new cls_categorias { idCategoria = 26, nombreCategoria = "Miscelanea", descripcion = "", DrawableId = Resource.Drawable.categoria_miscelanea },
                new cls_categorias { idCategoria = 29, nombreCategoria = "Pastilleria", descripcion = "", DrawableId = Resource.Drawable.categoria_pastilleria },
                new cls_categorias { idCategoria = 31, nombreCategoria = "Promociones", descripcion = "", DrawableId = Resource.Drawable.categoria_promocion },

            };

			try
			{
                // Same replace step as getComentarios: the delete happens first, and an insert
                // failure leaves the table empty and returns the SQLite message.
                db.DeleteAll<cls_categorias>();
				if (db.InsertAll(listCategorias) != 0)
				{
					db.UpdateAll(listCategorias);
				}
				return "Categoria de productos insertados de forma correcta";
			}
			catch (SQLiteException error)
			{
				return error.Message;
			}
		}

        public List<cls_categorias> getListCategorias()
        {
            return db.Table<cls_categorias>().ToList();
        }

		/// <summary>
		/// Returns the string 1 on success and 0 when the answer is blank or not 200, in which case
		/// the cached stores stay as they were. When saving fails it returns the SQLite message.
		/// </summary>
		public string descargarTiendas()
		{
			var client2 = new RestClient(ipservidor);
			var request2 = new RestRequest(getUrlServidor()+ "/app/controllers/ctr_tienda.php", Method.POST);
			request2.AddParameter("operacion", "getAllTienda");
			request2.RequestFormat = DataFormat.Json;
			IRestResponse response2 = client2.Execute(request2);
            if (string.IsNullOrWhiteSpace(response2.Content) || response2.StatusCode != HttpStatusCode.OK)
            {
                return "0";
            }
			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();



			// Deserialization sits outside the try, so an answer that is not a store list throws
			// to the caller instead of yielding a status string.
			List<cls_tiendas> response_Deserialized = deserial.Deserialize<List<cls_tiendas>>(response2);

			try
			{
                db.DeleteAll<cls_tiendas>();

				if (db.InsertAll(response_Deserialized) != 0)
				{
					db.UpdateAll(response_Deserialized);
				}
                return "1";
			}
			catch (SQLiteException error)
			{
				return error.Message;
			}

		}

		/// <summary>
		/// All cached stores, unfiltered; the getLista methods below return the same rows narrowed
		/// to one fixed idtiposnegocio value each.
		/// </summary>
		public List<cls_tiendas> getListaNegocios()
		{
			return db.Table<cls_tiendas>().ToList();
		}

		/// <summary>
		/// Only rows with idtiposnegocio 1; the following methods use 2 to 6 the same way, so a
		/// store whose value falls outside 1 to 6 appears only in getListaNegocios.
		/// </summary>
		public List<cls_tiendas> getListatienda()
		{
			return db.Table<cls_tiendas>().Where(v => v.idtiposnegocio == 1).ToList();
		} 
        
        public List<cls_tiendas> getListaRestaurantes()
        {
            return db.Table<cls_tiendas>().Where(v => v.idtiposnegocio == 2).ToList();
        }
        
        public List<cls_tiendas> getListaFerreterias()
        {
            return db.Table<cls_tiendas>().Where(v => v.idtiposnegocio == 3).ToList();
        } 
		
        public List<cls_tiendas> getListaDroguerias()
        {
            return db.Table<cls_tiendas>().Where(v => v.idtiposnegocio == 4).ToList();
        } 
		
        public List<cls_tiendas> getListaMiscelaneas()
        {
            return db.Table<cls_tiendas>().Where(v => v.idtiposnegocio == 5).ToList();
        }
		public List<cls_tiendas> getListaLicorerias()
		{
			return db.Table<cls_tiendas>().Where(v => v.idtiposnegocio == 6).ToList();
		}
        
        /// <summary>
        /// Replaces every cached product with the list for the given db. Because cart quantities
        /// live in the carrito column of those rows, a successful download also empties the cart.
        /// </summary>
        public string descargaInsertaProductos(string dbS)
        {
            var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidor() + "/app/controllers/ctr_movil.php", Method.POST);
            request.AddParameter("operacion", "getAllProductos");
            request.AddParameter("db", dbS);
            request.RequestFormat = DataFormat.Json;
            //Ejecutamos
            IRestResponse response = client.Execute(request);
            if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
            {
                return "Disculpe, algo inesperado a sucedido al descargar los productos " + response.Content;
            }
            RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();

            try
            {
                // An answer that is not a product list, such as an error page, is returned as a
                // message like a failed insert.
                List<cls_productos> response_Deserialized = deserial.Deserialize<List<cls_productos>>(response);
                // Cleared only after deserialization has succeeded, so a bad answer keeps the old
                // products and the cart.
                limpiarProductos();

                if (db.InsertAll(response_Deserialized) != 0)
                {
                    db.UpdateAll(response_Deserialized);
                }
                return "Productos descargados e insertados de forma correcta";
            }
            catch (Exception error)
            {
                return error.Message;
            }

        }

		/// <summary>
		/// Reads the local cache only; descargaInsertaProductos must have filled it for the chosen
		/// store.
		/// </summary>
		public List<cls_productos> getProductosXCategoria(int idCategoria)
		{
            return db.Table<cls_productos>().Where(v => v.idCategoria == idCategoria).ToList();

		}

		/// <summary>
		/// Sets the quantity rather than adding to it. num 0 takes the product out of the cart,
		/// since every cart query keeps only carrito &gt; 0. An unknown idProducto updates nothing.
		/// </summary>
		public void updateCantidadCarrito(int idProducto, int num)
		{
			db.Query<cls_productos>("UPDATE cls_productos SET carrito = ? WHERE idProducto = ? ",num,idProducto);
		}

		/// <summary>
		/// Sums carrito times valor over the products in the cart; for example, 2 at 1500 plus 1 at
		/// 3000 gives 6000. An empty cart gives 0.
		/// </summary>
		public int getValorCompra()
		{
			List<cls_productos> listaCarrito = db.Table<cls_productos>().Where(v => v.carrito > 0).ToList();

			int total = 0;
			foreach (cls_productos car in listaCarrito)
			{
				total = total + (car.carrito * car.valor);
			}

			return total;
		}

		public List<cls_productos> getListaCarrito()
		{
			return db.Table<cls_productos>().Where(v => v.carrito > 0).ToList();
		}

		/// <summary>
		/// Keeps a single profile row: the table is emptied before the Insert-then-Update step, so
		/// getPerfil yields at most one row.
		/// </summary>
		public String insertarPerfil(cls_perfil obj)
		{
			db.DeleteAll<cls_perfil>();
			try
			{
				if (db.Insert(obj) != 0)
				{
					db.Update(obj);
				}
				return "Insertamos el perfil";
			}
            catch (SQLiteException error)
            {
				return "Error al Insertar el Perfil " + error.Message;
			}
		}

		public void eliminarPerfil()
		{
			db.DeleteAll<cls_perfil>();
		}

		/// <summary>
		/// Returns a lazy TableQuery; the query runs only when the caller enumerates it, so it sees
		/// the table as it is at that moment.
		/// </summary>
		public TableQuery<cls_perfil> getPerfil()
		{
			return db.Table<cls_perfil>();
		}

		/// <summary>
		/// Zeroes carrito on every product, which empties the cart for getListaCarrito,
		/// countProductos and getValorCompra without removing any product.
		/// </summary>
		public void todoLimpio()
		{
			db.Query<cls_productos>("UPDATE cls_productos SET carrito = ?",0);
		}

        public void limpiarProductos()
        {
            db.DeleteAll<cls_productos>();
        }

        /// <summary>
        /// Stores the chosen store as the only row of cls_tienda_activa, which the rating methods
        /// read back through getTiendaActiva. The returned texts are the same as insertarPerfil's.
        /// </summary>
        public string insertarTiendaActiva(cls_tienda_activa obj)
        {
            db.DeleteAll<cls_tienda_activa>();
            try
            {
                if (db.Insert(obj) != 0)
                {
                    db.Update(obj);
                }
                return "Insertamos el perfil";
            }
            catch (SQLiteException error)
            {
                return "Error al Insertar el Perfil " + error.Message;
            }
        }

        public void EliminarTiendaActiva()
        {
            db.DeleteAll<cls_tienda_activa>();
        }

        public cls_tienda_activa getTiendaActiva()
        {
            return db.Table<cls_tienda_activa>().LastOrDefault();
        }

        /// <summary>
        /// Counts distinct products in the cart, not units: two products with carrito 3 and 1 give
        /// 2.
        /// </summary>
        public int countProductos()
        {
            return db.Table<cls_productos>().Count(v => v.carrito > 0);
        }

		//GESTION DE PEDIDOS GUARDADOS
		public string guardarPedido(List<cls_pedido_guardado> obj)
		{
			// Appends the given rows without clearing the table first, so repeated calls
			// accumulate saved orders until limpiaPedidosGuardados runs.
			try
			{
				if (db.InsertAll(obj) != 0)
				{
					db.UpdateAll(obj);
				}
				return "Insertamos el Pedido";
			}
			catch (SQLiteException)
			{
				return "Error al insertar el Pedido";
			}
		}

		public List<cls_pedido_guardado> getPedidosGuardados()
		{
			return db.Table<cls_pedido_guardado>().ToList();
		}

		public void limpiaPedidosGuardados()
		{
			db.DeleteAll<cls_pedido_guardado>();
		}

		public void eliminarPedidoGuardado(int idProducto)
		{
			// Delete by primary key: removes the row whose key equals the value passed, and does
			// nothing when none matches.
			db.Delete<cls_pedido_guardado>(idProducto);
		}

		/// <summary>
		/// Same sum as getValorCompra, but over saved orders with carrito above 0.
		/// </summary>
		public int getValorCompraPedidosGuardados()
		{
			List<cls_pedido_guardado> lst = db.Table<cls_pedido_guardado>().Where(v => v.carrito > 0).ToList();

			int total = 0;
			foreach (cls_pedido_guardado car in lst)
			{
				total = total + (car.carrito * car.valor);
			}

			return total;
		}

		public cls_tiendas getTiendaXnombre(String nombre)
		{
			// Exact name match; with duplicates the last row read wins, and the result is null
			// when nothing matches.
			return db.Table<cls_tiendas>().Where(v => v.nombre == nombre).LastOrDefault();
		}

		/// <summary>
		/// Replaces cls_categorias with the server's list for dba, using movil rather than
		/// operacion as the request key. Outcomes are only written to the console, and the method
		/// returns nothing either way.
		/// </summary>
		public void getCategoriasNew(String dba)
		{
			var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidor() + "/app/controllers/ctr_categoriaProducto.php", Method.POST);
			request.AddParameter("movil", "getAllCategorias");
			request.AddParameter("db", dba);
			request.RequestFormat = DataFormat.Json;
			//Ejecutamos
			IRestResponse response = client.Execute(request);
			Console.WriteLine("Esto trajo el PHP " + response.Content);
			if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
			{
				Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar las categorias new " + response.Content);
				return;
			}

			Console.WriteLine("Categorias " + response.Content);
			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();



			try
			{
				// An answer that is not a category list is written out like a failed insert.
				List<cls_categorias> response_Deserialized = deserial.Deserialize<List<cls_categorias>>(response);
				// Emptied only after the answer has parsed; a failed insert afterwards still
				// leaves the table empty.
				db.DeleteAll<cls_categorias>();

				if (db.InsertAll(response_Deserialized) != 0)
				{
					db.UpdateAll(response_Deserialized);
				}
				Console.WriteLine("Categorias descargadas e insertadas");
			}
			catch (Exception error)
			{
				Console.WriteLine(error.Message);
			}
		}

		//GESTION DE ERRORES
		public bool setError(cls_errores obj)
		{
			// Keeps only the latest error: the table is emptied inside the try, so a failing
			// delete also returns false.
			try
			{
				db.DeleteAll<cls_errores>();
				if (db.Insert(obj) != 0)
				{
					db.Update(obj);
				}
				return true;
			}
			catch (SQLiteException)
			{
				return false;
			}
		}

		public cls_errores getError()
		{
			// Null when no error has been stored.
			return db.Table<cls_errores>().LastOrDefault();
		}

		//GESTION DE PROVEEDORES
		public void getProveedoresActivos()
		{
			// Fire and forget: ExecuteAsync returns at once, so getProveedores called right after
			// may still see the previous list until the callback has replaced it.
			var client = new RestClient(ipservidor);
			var request = new RestRequest(getUrlServidor() + "/app/controllers/ctr_proveedoresSolnoTra.php", Method.POST);
			request.AddParameter("operacion", "getProveedoresActivos");
			client.ExecuteAsync(request, response =>
			{
				// The answer comes on another thread: it writes through a connection of its own.
				var db = new SQLiteConnection(pathToDatabase, false);
				if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
				{
					Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar los Proveedores " + response.Content);
					return;
				}

				RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();

				// A deserialization failure here happens outside the try, on the callback's
				// thread, and is not caught in this method.
				List<cls_proveedores> response_Deserialized = deserial.Deserialize<List<cls_proveedores>>(response);
				try
				{
					db.DeleteAll<cls_proveedores>();

					if (db.InsertAll(response_Deserialized) != 0)
					{
						db.UpdateAll(response_Deserialized);
					}
					Console.WriteLine("Proveedores descargados e insertados de forma correcta");
				}
				catch (SQLiteException error)
				{
					Console.WriteLine("Error al insertar los proveedores " + error.Message);
				}
			});
		}

		public List<cls_proveedores> getProveedores()
		{
			return db.Table<cls_proveedores>().ToList();
		}

		public cls_proveedores getProveedor(int idproveedor)
		{
			// Matches on idproveedorsolnotra, the same key activarProveedor uses; null when the
			// supplier is not cached.
			return db.Table<cls_proveedores>().Where(v => v.idproveedorsolnotra == idproveedor).FirstOrDefault();
		}

		/// <summary>
		/// Result codes: -1 for a blank or non-200 answer, 0 when the server answers 0 or the
		/// vendor row could not be stored, and 1 when the vendor was saved and tagged with
		/// idproveedor. On success cls_vendedor holds just that one row, which getVendedor returns.
		/// </summary>
		public int logueo(int idproveedor, String dba, String usuario, String clave)
		{
			int respuesta = 0;
			var client = new RestClient(ipservidor);
			var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "login");
			request.AddParameter("db", dba);
			request.AddParameter("usuario", usuario);
			request.AddParameter("clave", clave);
			request.RequestFormat = DataFormat.Json;

			IRestResponse response = client.Execute(request);
			if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
			{
				respuesta = -1;
			}
			else
			{
                String response_content = response.Content;
                // Trim lets an answer of 0 surrounded by whitespace or a newline still count as a
                // rejected login.
                if (response_content.Trim() != "0")
				{
                    Console.WriteLine("PHPPPP "+response_content);
					RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();


					List<cls_vendedor> response_Deserialized = deserial.Deserialize<List<cls_vendedor>>(response);
					// The old vendor is removed before the insert and outside the try, so a failed
					// insert after a good login leaves no vendor and a result of 0.
					db.DeleteAll<cls_vendedor>();
					try
					{
						// Only the last vendor of the returned list is kept.
						if (db.Insert(response_Deserialized.LastOrDefault()) != 0)
						{
							// Writes the caller's idproveedor into the stored vendor row; this
							// runs only after the insert has reported a row.
							setIdProveedorAVendedor(idproveedor);
							respuesta = 1;
						}

					}
					catch (SQLiteException error)
					{
						Console.WriteLine("Error al Insertar el Usuario " + error.Message);
					}
				}
				else
				{
					respuesta = 0;
				}
			}
			return respuesta;
		}

		/// <summary>
		/// Replaces cls_categorias_proveedor with the supplier back end's list for dba; outcomes
		/// are only logged.
		/// </summary>
		public void getCategorias(String dba)
		{
			var client = new RestClient(ipservidor);
			var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "getAllCategorias");
            request.AddParameter("db", dba);
			request.RequestFormat = DataFormat.Json;
			//Ejecutamos
			IRestResponse response = client.Execute(request);
			Console.WriteLine(response.Content);
			if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
			{
				Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar los Proveedores " + response.Content);
				return;
			}

			Console.WriteLine("Categorias " + response.Content);
			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();



			List<cls_categorias_proveedor> response_Deserialized = deserial.Deserialize<List<cls_categorias_proveedor>>(response);

			try
			{
				db.DeleteAll<cls_categorias_proveedor>();

				if (db.InsertAll(response_Deserialized) != 0)
				{
					db.UpdateAll(response_Deserialized);
				}
				Console.WriteLine("Categorias descargadas e insertadas");
			}
			catch (SQLiteException error)
			{
				Console.WriteLine(error.Message);
			}
		}

		/// <summary>
		/// Works like getProveedoresActivos: the call returns before the supplier products arrive,
		/// and the callback replaces cls_productos_proveedor, which also resets their carrito
		/// values.
		/// </summary>
		public void getAllProductos(String dba)
		{
			var client = new RestClient(ipservidor);
			var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "getAllProductos");
            request.AddParameter("db", dba);
            client.ExecuteAsync(request, response =>
			{
				// The answer comes on another thread: it writes through a connection of its own.
				var db = new SQLiteConnection(pathToDatabase, false);
				if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
				{
					Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar los Proveedores " + response.Content);
					return;
				}

				RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();


				List<cls_productos_proveedor> response_Deserialized = deserial.Deserialize<List<cls_productos_proveedor>>(response);
				try
				{
					db.DeleteAll<cls_productos_proveedor>();

					if (db.InsertAll(response_Deserialized) != 0)
					{
						db.UpdateAll(response_Deserialized);
					}
					Console.WriteLine("Productos del proveedor insertados");
				}
				catch (SQLiteException error)
				{
					Console.WriteLine("Error al insertar los productos " + error.Message);
				}
			});
		}

		/// <summary>
		/// Refreshes stock for one category without inserting anything: each returned codins
		/// updates invinicial on rows already cached by getAllProductos, and codes that are not
		/// cached are skipped.
		/// </summary>
		public void getProductosPorCategoria(String dbs,int idcategoria)
		{
			var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "getAllProductosXCategoria");
            request.AddParameter("db", dbs);
            request.AddParameter("idcategoria",idcategoria);
			request.RequestFormat = DataFormat.Json;

			IRestResponse response = client.Execute(request);
			Console.WriteLine("Esto trajo esto {0}",response.Content);

            // An answer of exactly 1 is checked before the status and clears every supplier
            // product, not only this category's.
            if (response.Content != "1")
            {
                if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
                {
                    Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar los Proveedores " + response.Content);
                    return;
                }
				RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();


				List<cls_productos_proveedor> response_Deserialized = deserial.Deserialize<List<cls_productos_proveedor>>(response);
                try
                {
					foreach (cls_productos_proveedor pro_serv in response_Deserialized)
					{
                        Console.WriteLine(pro_serv.codins);
                        db.Query<cls_productos_proveedor>("UPDATE cls_productos_proveedor SET invinicial = ? WHERE codins = ?", pro_serv.invinicial, pro_serv.codins);
                        Console.WriteLine("UPDATE cls_productos_proveedor SET invinicial =" + pro_serv.invinicial + " WHERE codins ='" + pro_serv.codins + "'");
					}
					
				}
				catch (SQLiteException error)
				{
					Console.WriteLine(error.Message);
				}
            }
            else
            {
                db.DeleteAll<cls_productos_proveedor>();
            }
   		}

		public List<cls_categorias_proveedor> getAllCategoriasProveedor()
		{
			return db.Table<cls_categorias_proveedor>().OrderBy(v => v.nombrecategoria).ToList();
		}

		public List<cls_productos_proveedor> getProductosPCategorias(int idcategoria)
		{
            return db.Table<cls_productos_proveedor>().Where(v => v.idcategoria == idcategoria).OrderBy(v => v.nombre).ToList();
		}

		/// <summary>
		/// Sets, rather than adds, the quantity on cls_productos_proveedor. The cls_productos type
		/// argument only shapes result rows, and an UPDATE returns none.
		/// </summary>
		public void updateCantidadCarritoP(int idProducto, int num)
		{
			db.Query<cls_productos>("UPDATE cls_productos_proveedor SET carrito = ? WHERE idproducto = ? ", num, idProducto);
		}

		/// <summary>
		/// Decimal sum of carrito times valor over the supplier cart; 3 at 1200 plus 1 at 500 gives
		/// 4100, and an empty cart gives 0.
		/// </summary>
		public Decimal getValorCompraP()
		{
			List<cls_productos_proveedor> listaCarrito = db.Table<cls_productos_proveedor>().Where(v => v.carrito > 0).ToList();

			Decimal total;
			total = 0;
			foreach (cls_productos_proveedor car in listaCarrito)
			{
				total = total + (car.carrito * car.valor);
			}

            return total;
		}

		public List<cls_productos_proveedor> getListaCarritoP()
		{
			return db.Table<cls_productos_proveedor>().Where(v => v.carrito > 0).ToList();
		}

		/// <summary>
		/// First row; logueo keeps at most one, so this is the logged-in vendor, or null when there
		/// is none.
		/// </summary>
		public cls_vendedor getVendedor()
		{
			return db.Table<cls_vendedor>().FirstOrDefault();
		}

		/// <summary>
		/// The two updates must run in this order: first every supplier is set inactive, then only
		/// the match is set active. This leaves at most one active supplier unless
		/// idproveedorsolnotra repeats. An unknown id leaves none active.
		/// </summary>
		public void activarProveedor(int idproveedor)
		{
			db.Query<cls_proveedores>("UPDATE cls_proveedores SET activo = ?", 0);
			db.Query<cls_proveedores>("UPDATE cls_proveedores SET activo = ? WHERE idproveedorsolnotra = ? ", 1, idproveedor);
			Console.WriteLine("Proveedor Activo " + idproveedor);
		}

		/// <summary>
		/// Null when activarProveedor has not matched any cached supplier; if several are active,
		/// the last row wins.
		/// </summary>
		public cls_proveedores getProveedorActivo()
		{
			return db.Table<cls_proveedores>().Where(v => v.activo == 1).LastOrDefault();
		}

		public void todoLimpioP()
		{
			db.Query<cls_productos>("UPDATE cls_productos_proveedor SET carrito = ?", 0);
		}

		/// <summary>
		/// Removes the vendor's session data: the vendor row, supplier categories and products, and
		/// clients. One catch covers all four deletes, so an exception stops at the failing one and
		/// leaves the later tables untouched.
		/// </summary>
		public void cerrarSession()
		{
			try
			{
                db.DeleteAll<cls_vendedor>();
                db.DeleteAll<cls_categorias_proveedor>();
                db.DeleteAll<cls_productos_proveedor>();
                db.DeleteAll<cls_clientes>();
			}
			catch (Exception e)
			{
				Console.WriteLine("Error Capturado al Cerrar Session :{0}",e.Message);
			}
		}

		/// <summary>
		/// Updates every vendor row, which after logueo is the single stored one.
		/// </summary>
		private void setIdProveedorAVendedor(int idprovvedor)
		{
			db.Query<cls_vendedor>("UPDATE cls_vendedor SET idproveedor = ?", idprovvedor);
		}

		public int countProductosP()
		{
			return db.Table<cls_productos_proveedor>().Count(v => v.carrito > 0);
		}

		public Boolean VerificarTarjeta(String tarjeta)
		{
			return true;
		}

		/// <summary>
		/// Replaces cls_clientes with the clients of idvendedor. The result is true on every path,
		/// so success can be told only from the console or the table contents.
		/// </summary>
		public Boolean getAllClientesVendedor(String dba , int idvendedor)
		{
			var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "getAllClientesPorVendedor");
            request.AddParameter("db", dba);
			request.AddParameter("idvendedor", idvendedor);
			request.RequestFormat = DataFormat.Json;
			//Ejecutamos
			IRestResponse response = client.Execute(request);
			Console.WriteLine(response.Content);
			if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
			{
				Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar los Proveedores " + response.Content);
				return true;
			}

			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();



			List<cls_clientes> response_Deserialized = deserial.Deserialize<List<cls_clientes>>(response);

			try
			{
				db.DeleteAll<cls_clientes>();

				if (db.InsertAll(response_Deserialized) != 0)
				{
					db.UpdateAll(response_Deserialized);
				}
				Console.WriteLine("Clientes insertados");
			}
			catch (SQLiteException error)
			{
				Console.WriteLine(error.Message);
			}

			return true;
		}

		/// <summary>
		/// Same as getAllClientesVendedor, but for every client of dba, replacing the same
		/// cls_clientes table.
		/// </summary>
		public Boolean getAllClientes(String dba)
		{
			var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "getAllClientes");
			request.AddParameter("db", dba);
			request.RequestFormat = DataFormat.Json;
			//Ejecutamos
			IRestResponse response = client.Execute(request);
			Console.WriteLine(response.Content);
			if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
			{
				Console.WriteLine("Disculpe, algo inesperado a sucedido al descargar los Proveedores " + response.Content);
				return true;
			}

			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();



			List<cls_clientes> response_Deserialized = deserial.Deserialize<List<cls_clientes>>(response);

			try
			{
				db.DeleteAll<cls_clientes>();

				if (db.InsertAll(response_Deserialized) != 0)
				{
					db.UpdateAll(response_Deserialized);
				}
				Console.WriteLine("Clientes insertados");
			}
			catch (SQLiteException error)
			{
				Console.WriteLine(error.Message);
			}

			return true;
		}

		/// <summary>
		/// Returns the parsed list directly and stores nothing; unlike the other downloads, the
		/// answer's status and content are not checked first.
		/// </summary>
		public List<cls_motivos> getAllMotivos(String dba)
		{
			var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "getAllMotivos");
			request.AddParameter("db", dba);
			IRestResponse response = client.Execute(request);
			RestSharp.Serialization.Json.JsonDeserializer deserial = new RestSharp.Serialization.Json.JsonDeserializer();
			return deserial.Deserialize<List<cls_motivos>>(response);
		}


		/// <summary>
		/// Reads whichever client list getAllClientesVendedor or getAllClientes downloaded last.
		/// </summary>
		public List<cls_clientes> getAllClientesProveedor()
		{
			return db.Table<cls_clientes>().ToList();
		}


		//   GESTION DE VENTAS
		public Boolean setVenta(cls_ventas obj)
		{
			// Appends a sale; returns false only on an SQLiteException, after logging it.
			try
			{
				if (db.Insert(obj) != 0)
				{
					db.Update(obj);
				}
				return true;
			}
			catch (SQLiteException err)
			{
				Console.WriteLine("Error : {0}", err.Message);
				return false;
			}
		}


		/// <summary>
		/// Today's sales are found by comparing fecha as text with DateTime.Today in the current
		/// culture's short date pattern, so only sales stored in that exact format are counted.
		/// </summary>
		public int countVentas()
		{
			String fechaActual = DateTime.Today.ToString("d");
			return db.Table<cls_ventas>().Where(v => v.fecha == fechaActual).Count();
		}

		/// <summary>
		/// Sum of total over today's sales, matched the same way as in countVentas.
		/// </summary>
		public Decimal getGranTotal()
		{
			String fechaActual = DateTime.Today.ToString("d");

			return db.Table<cls_ventas>().Where(x=>x.fecha == fechaActual).Sum(v => v.total);
		}


		/// <summary>
		/// Deletes every stored sale, not just today's, so both counters start again from zero.
		/// </summary>
		public void countReset()
		{
			db.DeleteAll<cls_ventas>();
		}

		/// <summary>
		/// Returns the raw answer body for the caller to interpret. Unlike the other calls it sends
		/// no operacion value, and nothing is checked or stored.
		/// </summary>
		public String getDevoluciones(String dba, String cedula , String fecha)
		{
			var client = new RestClient(ipservidor);
            var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_devoluciones.php", Method.POST);
			request.AddParameter("db", dba);
			request.AddParameter("cedula", cedula);
			request.AddParameter("fecha", fecha);
			IRestResponse response = client.Execute(request);
			Console.WriteLine(response.Content);
			return response.Content;
		}

		/// <summary>
		/// Returns the raw body of the registrarVisita call without checking its status; the caller
		/// interprets it.
		/// </summary>
		public String registrarVisita(String dba, String cedula, String nit, int idmotivo)
		{
			var client = new RestClient(ipservidor);
			var request = new RestRequest(getUrlServidorP() + "/app/controllers/ctr_loginMovil.php", Method.POST);
			request.AddParameter("operacion", "registrarVisita");
			request.AddParameter("db", dba);
			request.AddParameter("cedula", cedula);
			request.AddParameter("nit", nit);
			request.AddParameter("idmotivo", idmotivo);
			IRestResponse response = client.Execute(request);
			return response.Content;
		}

	}
}
