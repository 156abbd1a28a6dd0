using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Builds the WCF channel of contract T to the application server that valueA (host name) and
	/// valueB (port) name, at net.tcp://valueA:valueB/ followed by the contract's name.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string valueA, string valueB)
		{
			var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
				new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
			Channel = factory.CreateChannel();
		}
	}
}
