using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the session channel of contract T to the application server at host and port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
