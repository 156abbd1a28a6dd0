// Does a COM client's part: Example.exe HOST PORT USER PASSWORD
using System;
using KSlLprcoBD;

class Example
{
	/// <summary>
	/// Renders nested object arrays recursively in braces, so {"a", {1, 2}} prints as "{a, {1,
	/// 2}}"; any other value goes through string concatenation, which turns null into an empty
	/// string.
	/// </summary>
	static string Texto(object valor)
	{
		var arreglo = valor as object[];
		return arreglo == null ? valor + "" : "{" + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + "}";
	}

	static void Main(string[] args)
	{
		var kslLprco = new KSlLprco();
		kslLprco.Set_Appserver(args[0], args[1]);
		object dataOut;
		string error;
		// User and password go as a two-element array, and the other calls are made only when the
		// result is 0.
		int codigo = kslLprco.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
		Console.WriteLine("ProgramLogin: " + codigo + " " + Texto(dataOut) + " " + error);
		if (codigo == 0)
		{
			Console.WriteLine("BuscarFechaServidor: " + kslLprco.BuscarFechaServidor());
			codigo = kslLprco.Generic(new object[] { "consulta", 1, new object[] { "a", "b" } }, out dataOut);
			Console.WriteLine("Generic: " + codigo + " " + Texto(dataOut));
			codigo = kslLprco.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error);
			Console.WriteLine("EjecutarSQL: " + codigo + " " + Texto(dataOut) + " " + error);
			int registros;
			object parametros = 5, ownerData = null;
			// Params goes as a single value rather than an array, and registros receives the
			// record count.
			object datos = kslLprco.AS_GetRecords("Proveedor", -1, out registros, 0, "SELECT 2", ref parametros, ref ownerData);
			Console.WriteLine("AS_GetRecords: " + Texto(datos) + " " + registros);
		}
		kslLprco.Dispose();
	}
}
