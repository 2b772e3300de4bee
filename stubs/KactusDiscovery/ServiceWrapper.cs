// Stand-in for ServiceWrapper<T> of the KactusDiscovery library (outside code that is not served):
// a sessionful WCF channel over net.tcp to the application server at host and port.
using System.ServiceModel;
namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            var address = new EndpointAddress("net.tcp://" + host + ":" + port + "/IKSlConvoWCF");
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
