using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal al servidor de aplicaciones Kactus
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <summary>
        /// Abre el canal net.tcp://valueA/valueB
        /// </summary>
        /// <param name="valueA">Servidor de aplicaciones, "host:puerto"</param>
        /// <param name="valueB">Nombre del servicio</param>
        public ServiceWrapper(String valueA, String valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + valueA + "/" + valueB);
            Channel = factory.CreateChannel();
        }
    }
}
