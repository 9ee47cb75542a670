using System.ServiceModel;

namespace ValreviaDiscovery
{
    /// <summary>
    /// Builds the WCF channel for the contract T at net.tcp://valueA:valueB/ followed by the
    /// contract's name. valueA is the application server's host name or address, valueB its port.
    /// net.tcp carries the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
