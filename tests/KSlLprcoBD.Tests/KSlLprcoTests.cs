using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using AppServer;
using KSlLprcoBD;
using Xunit;

/// <summary>
/// Each test drives KSlLprco as a COM client does, over the channel that Set_Appserver builds to the
/// application server's stand-in, opened here on a free loopback port.
/// </summary>
public class KSlLprcoTests : IDisposable
{
	/// <summary>
	/// The one account the server accepts; Reiniciar passes it again so that a reconnect can log
	/// in.
	/// </summary>
	static readonly Dictionary<string, string> Usuarios = new Dictionary<string, string> { { "ana", "secreta" } };
	/// <summary>
	/// Text expected after the exception's type name when a call on a lost channel fails.
	/// </summary>
	const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
	/// <summary>
	/// Kept so that Reiniciar reopens on the address the KSlLprco channel already uses.
	/// </summary>
	readonly int puerto;
	AppServerHost host;
	readonly KSlLprco kslLprco = new KSlLprco();
	/// <summary>
	/// Targets for out and ref arguments, read after each call.
	/// </summary>
	object dataOut, ownerData;
	string error;
	int cuenta;

	public KSlLprcoTests()
	{
		// Port 0 lets the OS pick a free loopback port, and the listener is stopped right away so
		// that the host can bind it.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		host = AppServerHost.Abrir(puerto, Usuarios);
		kslLprco.Set_Appserver("localhost", puerto.ToString());
	}

	public void Dispose()
	{
		// Abort does not wait for open sessions, and it does nothing on a host that is already
		// closed, as the Dispose test leaves it.
		host.Abort();
	}

	int Login(string clave = "secreta")
	{
		return kslLprco.ProgramLogin(new object[] { "ana", clave }, out dataOut, out error);
	}

	/// <summary>Closes the server and opens a new one on the same port: the open channel is lost.</summary>
	void Reiniciar(IDictionary<string, string> usuarios)
	{
		// The new host has new per-session instances, so the logged-in user is gone, and an empty
		// usuarios makes the next login fail.
		host.Close();
		host = AppServerHost.Abrir(puerto, usuarios);
	}

	[Fact]
	public void ProgramLogin_ReturnsZeroAndTheUser_OrOneWithTheServersError()
	{
		Assert.Equal(0, Login());
		// On success the server answers with the user's name alone.
		Assert.Equal(new object[] { "ana" }, dataOut);
		Assert.Equal(1, Login("mala"));
		Assert.Equal("Usuario o clave invalidos", error);
	}

	[Fact]
	public void Generic_SendsNestedArraysWhole_AndDBNullAsOneEmptyString()
	{
		Login();
		var datos = new object[] { "consulta", 1, new object[] { "a", 2 } };
		// The array is echoed, so the nested array counts as one element, which gives 3.
		Assert.Equal(3, kslLprco.Generic(datos, out dataOut));
		Assert.Equal(datos, dataOut);
		// DBNull.Value reaches the server as a one-element array holding an empty string, so the
		// count is 1.
		Assert.Equal(1, kslLprco.Generic(DBNull.Value, out dataOut));
		Assert.Equal(new object[] { "" }, dataOut);
	}

	[Fact]
	public void BuscarFechaServidor_ReturnsTheServersDate()
	{
		Login();
		Assert.InRange(kslLprco.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
	}

	[Fact]
	public void ActualizarSalidasAndAsignaEmpresa_GoThrough()
	{
		Login();
		kslLprco.ActualizarSalidas("PROG01");
		kslLprco.AsignaEmpresa(new object[] { "EMP01" });
	}

	[Fact]
	public void BuscarPathProgramaArreglo_ReturnsWhatTheServerBuilt()
	{
		Login();
		kslLprco.BuscarPathProgramaArreglo(new object[] { "PROG01" }, "p", "A", "ana", out dataOut);
		// The server returns the four arguments in order, with the program array still nested.
		Assert.Equal(new object[] { new object[] { "PROG01" }, "p", "A", "ana" }, dataOut);
	}

	[Fact]
	public void GenerarRMT_ReturnsTheServersAnswer()
	{
		Login();
		Assert.Equal(2, kslLprco.GenerarRMT(new object[] { "RMT", 7 }));
	}

	[Fact]
	public void EjecutarSQLAndLocalQuery_ReturnTheServersDataAndError()
	{
		Login();
		Assert.Equal(1, kslLprco.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
		Assert.Equal(new object[] { "SELECT 1" }, dataOut);
		Assert.Equal("", error);
		Assert.Equal(2, kslLprco.LocalQuery(new object[] { "SELECT 2", 3 }, out dataOut, out error));
		Assert.Equal(new object[] { "SELECT 2", 3 }, dataOut);
		Assert.Equal("", error);
	}

	[Fact]
	public void AS_ApplyUpdates_ReturnsTheDelta_AndNullAsDBNull()
	{
		Login();
		Assert.Equal(new byte[] { 1, 2, 3 }, kslLprco.AS_ApplyUpdates("P", new byte[] { 1, 2, 3 }, -1, out cuenta, ref ownerData));
		Assert.Equal(0, cuenta);
		// A null delta comes back as DBNull.Value, not null.
		Assert.Same(DBNull.Value, kslLprco.AS_ApplyUpdates("P", null, -1, out cuenta, ref ownerData));
	}

	[Fact]
	public void AS_GetRecords_ConvertsItsArguments_AndClearsParams()
	{
		Login();
		object parametros = new object[] { 1, 2 };
		// Params {1, 2} reaches the server as two elements, so RecsOut is 2; afterwards the
		// caller's params holds an empty string.
		Assert.Equal("SELECT", kslLprco.AS_GetRecords("P", -1, out cuenta, 0, "SELECT", ref parametros, ref ownerData));
		Assert.Equal(2, cuenta);
		Assert.Equal("", parametros);
		parametros = 5;
		// The single value 5 is wrapped in a one-element array, and a null CommandText comes back
		// as an empty string.
		Assert.Equal("", kslLprco.AS_GetRecords("P", -1, out cuenta, 0, null, ref parametros, ref ownerData));
		Assert.Equal(1, cuenta);
		parametros = DBNull.Value;
		kslLprco.AS_GetRecords("P", -1, out cuenta, 0, "SELECT", ref parametros, ref ownerData);
		Assert.Equal(1, cuenta);
	}

	[Fact]
	public void OtherProviderCalls_ReturnTheServersAnswers()
	{
		Login();
		// DBNull data arrives as a one-element array, so the server answers 1.
		Assert.Equal(1, kslLprco.AS_DataRequest("P1", DBNull.Value));
		Assert.Equal("P2", kslLprco.AS_GetParams("P2", ref ownerData));
		Assert.Equal(4, kslLprco.AS_RowRequest("P3", 4, 0, ref ownerData));
		object parametros = 1;
		kslLprco.AS_Execute("P4", "DELETE", ref parametros, ref ownerData);
		// The session collected each provider name in call order; AS_GetProviderNames itself adds
		// none.
		Assert.Equal("P1,P2,P3,P4", kslLprco.AS_GetProviderNames());
	}

	[Fact]
	public void ACallBeforeLogin_ThrowsTheServersFaultReason()
	{
		// The server's fault reason becomes the COMException message.
		var ex = Assert.Throws<COMException>(() => kslLprco.BuscarFechaServidor());
		Assert.Equal("Sesion no iniciada", ex.Message);
	}

	[Fact]
	public void AValueOfTheWrongTypeForAnArray_ThrowsAnInvalidCast()
	{
		Login();
		// A string where an object array is expected fails with a message that starts with the
		// cast exception's type name.
		var ex = Assert.Throws<COMException>(() => kslLprco.BuscarPathProgramaArreglo("PROG01", "p", "A", "ana", out dataOut));
		Assert.StartsWith("System.InvalidCastException", ex.Message);
	}

	[Fact]
	public void AfterTheServerRestarts_RetryingCallsReconnectAndLogInAgain_OthersThrow()
	{
		Login();
		Reiniciar(Usuarios);
		object parametros = 5;
		// Succeeds on the new server because this call reconnects and logs in again.
		Assert.Equal("SELECT", kslLprco.AS_GetRecords("P", -1, out cuenta, 0, "SELECT", ref parametros, ref ownerData));
		// Under Mono the lost channel times out: the statement and the delta, which the server may
		// have applied, are not sent again, but the next call runs on the new session.
		Reiniciar(Usuarios);
		var ex = Assert.Throws<COMException>(() => kslLprco.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
		// The type name and this text are joined by two spaces here, but by none for
		// AS_ApplyUpdates.
		Assert.Equal("System.TimeoutException  " + Inactividad, ex.Message);
		Assert.Equal(1, kslLprco.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
		Reiniciar(Usuarios);
		ex = Assert.Throws<COMException>(() => kslLprco.AS_ApplyUpdates("P", new byte[] { 1 }, -1, out cuenta, ref ownerData));
		Assert.Equal("System.TimeoutException" + Inactividad, ex.Message);
		Assert.Equal(new byte[] { 1 }, kslLprco.AS_ApplyUpdates("P", new byte[] { 1 }, -1, out cuenta, ref ownerData));
		Reiniciar(Usuarios);
		ex = Assert.Throws<COMException>(() => kslLprco.Generic(new object[] { "x" }, out dataOut));
		// Either a timeout or a WCF exception may surface, and the message always ends with the
		// inactivity text.
		Assert.Matches("^System\\.(TimeoutException|ServiceModel\\..*Exception)" + Inactividad + "$", ex.Message);
		Reiniciar(Usuarios);
		Assert.Throws<COMException>(() => kslLprco.AS_Execute("P", "DELETE", ref parametros, ref ownerData));
	}

	[Fact]
	public void AReconnectWhoseLoginFails_ThrowsTheLoginError()
	{
		Login();
		Reiniciar(new Dictionary<string, string>());
		// With no users on the new server the reconnect's login fails, and its error becomes the
		// message.
		var ex = Assert.Throws<COMException>(() => kslLprco.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
		Assert.Equal("Usuario o clave invalidos", ex.Message);
	}

	[Fact]
	public void Dispose_ClosesTheChannel_AndDoesNotThrowOnceTheServerIsGone()
	{
		Login();
		kslLprco.Dispose();
		// Once Dispose has closed the channel, further calls throw.
		Assert.Throws<COMException>(() => kslLprco.Generic(new object[] { "x" }, out dataOut));
		var otro = new KSlLprco();
		otro.Set_Appserver("localhost", puerto.ToString());
		otro.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error);
		// Closing the server under a logged-in client makes its next call throw, and Dispose must
		// still return without throwing.
		host.Close();
		Assert.Throws<COMException>(() => otro.Generic(new object[] { "x" }, out dataOut));
		otro.Dispose();
	}
}
