using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the session channel of contract T to the application server named by the address
    /// pair: valueA is the host and valueB the port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
