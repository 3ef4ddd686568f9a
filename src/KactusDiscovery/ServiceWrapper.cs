namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Connects to the application server: a channel of contract T over net.tcp, which gives the
    /// session the contract requires, at net.tcp://host:port/name of T.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            var address = new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
