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
        /// Abre el canal net.tcp://servidor/servicio
        /// </summary>
        /// <param name="servidor">Servidor de aplicaciones, "host:puerto"</param>
        /// <param name="servicio">Nombre del servicio</param>
        public ServiceWrapper(String servidor, String servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + servidor + "/" + servicio);
            Channel = factory.CreateChannel();
        }
    }
}
