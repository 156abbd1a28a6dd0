// Stand-in for the remote application server behind IKSlLprcoWCF: no business logic and no SQL,
// each operation answers from the data it receives, so that KSlLprco can run against it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSlLprcoBD.ServiceReference;

namespace AppServer
{
	/// <summary>The host: net.tcp://localhost:PORT/IKSlLprcoWCF, with the users that may log in.</summary>
	public class AppServerHost : ServiceHost
	{
		public readonly IDictionary<string, string> Usuarios;

		AppServerHost(int puerto, IDictionary<string, string> usuarios)
			: base(typeof(AppServerService), new Uri("net.tcp://localhost:" + puerto + "/"))
		{
			Usuarios = usuarios;
			AddServiceEndpoint(typeof(IKSlLprcoWCF), new NetTcpBinding(SecurityMode.None), "IKSlLprcoWCF");
		}

		public static AppServerHost Abrir(int puerto, IDictionary<string, string> usuarios)
		{
			var host = new AppServerHost(puerto, usuarios);
			host.Open();
			return host;
		}

		// AppServer.exe PORT USER=PASSWORD [USER=PASSWORD ...]
		static void Main(string[] args)
		{
			var usuarios = args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
			var host = Abrir(int.Parse(args[0]), usuarios);
			Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	/// <summary>One instance a client channel: the session keeps the user and the providers named.</summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class AppServerService : IKSlLprcoWCF
	{
		string usuario;
		readonly List<string> proveedores = new List<string>();

		static string Texto(object valor)
		{
			var arreglo = valor as object[];
			if (arreglo != null)
				return "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
			var bytes = valor as byte[];
			if (bytes != null)
				return "bytes[" + BitConverter.ToString(bytes) + "]";
			return valor == null ? "null" : valor.ToString();
		}

		/// <summary>Prints the call; every operation but ProgramLogin needs a logged-in session.</summary>
		void Llamada(string operacion, params object[] argumentos)
		{
			Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
			if (operacion == "ProgramLogin")
				return;
			if (usuario == null)
				throw new FaultException("Sesion no iniciada");
			if (operacion.StartsWith("AS_") && argumentos.Length > 0 && !proveedores.Contains((string)argumentos[0]))
				proveedores.Add((string)argumentos[0]);
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Llamada("ProgramLogin", (object)pDataIN);
			var usuarios = ((AppServerHost)OperationContext.Current.Host).Usuarios;
			string clave;
			if (pDataIN != null && pDataIN.Length == 2 && pDataIN[0] is string
				&& usuarios.TryGetValue((string)pDataIN[0], out clave) && Equals(clave, pDataIN[1]))
			{
				usuario = (string)pDataIN[0];
				pDataOUT = new object[] { usuario };
				pStError = "";
				return 0;
			}
			pDataOUT = new object[0];
			pStError = "Usuario o clave invalidos";
			return 1;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Llamada("Generic", (object)pDataIN);
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Llamada("EjecutarSQL", (object)pDataIN);
			pDataOUT = pDataIN;
			pStError = "";
			return pDataIN.Length;
		}

		public int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			Llamada("LocalQuery", (object)pDataIn);
			pDataOut = pDataIn;
			pStError = "";
			return pDataIn.Length;
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Llamada("GenerarRMT", (object)pDataIN);
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Llamada("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = new object[] { pArrPrograma, pStParams, pStTipUsua, pStCodUsua };
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Llamada("ActualizarSalidas", pStCodProg);
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Llamada("AsignaEmpresa", (object)pDataIN);
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			ErrorCount = 0;
			return Delta;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
			RecsOut = Params.Length;
			return CommandText;
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Llamada("AS_DataRequest", ProviderName, Data);
			return Data.Length;
		}

		public object AS_GetProviderNames()
		{
			Llamada("AS_GetProviderNames");
			return string.Join(",", proveedores);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Llamada("AS_GetParams", ProviderName, OwnerData);
			return ProviderName;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
			return Row;
		}
	}
}
