// Sustituto del servidor de aplicaciones Kactus (IKGnRelacWCF), que no se puede tener aquí:
// aloja el contrato en net.tcp://host:puerto/servicio y contesta con los datos de cada llamada
// o de llamadas anteriores, sin datos fijos.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using KGnRelacBD.ServiceReference;

namespace KGnRelacWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKGnRelac : IKGnRelacWCF
    {
        // Proveedores guardados mientras el servidor esté en marcha
        private static ConcurrentDictionary<string, Object> proveedores = new ConcurrentDictionary<string, Object>();
        private static ConcurrentDictionary<string, Object> parametros = new ConcurrentDictionary<string, Object>();
        private Object empresa;

        /// <summary>
        /// Abre el servidor en net.tcp://servidor/servicio
        /// </summary>
        public static ServiceHost Abrir(String servidor, String servicio)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKGnRelac));
            host.AddServiceEndpoint(typeof(IKGnRelacWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + servidor + "/" + servicio);
            host.Open();
            return (host);
        }

        public static void Main(string[] args)
        {
            string servidor = args.Length > 0 ? args[0] : "localhost:8523";
            string servicio = args.Length > 1 ? args[1] : "KGnRelacWCF";
            Abrir(servidor, servicio);
            Console.WriteLine("Servidor de aplicaciones en net.tcp://" + servidor + "/" + servicio);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private static void Registrar(string operacion, params Object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
        }

        private static string Texto(Object valor)
        {
            if (valor is Object[])
                return ("{" + string.Join(", ", ((Object[])valor).Select(Texto)) + "}");
            return (Convert.ToString(valor));
        }

        //**************************************************************************************
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return (null);
        }

        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object[] Params, ref Object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Object paquete;
            if (!proveedores.TryGetValue(ProviderName, out paquete))
                throw (new FaultException("El proveedor " + ProviderName + " no tiene registros"));
            RecsOut = 1;
            return (paquete);
        }

        public Object AS_DataRequest(string ProviderName, Object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return (Data[0]);
        }

        public Object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return (string.Join(",", proveedores.Keys));
        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            Object valor;
            parametros.TryGetValue(ProviderName, out valor);
            return (valor);
        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return (Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            parametros[ProviderName] = Params;
        }

        //**************************************************************************************
        public int ProgramLogin(Object[] pDataIN, out Object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN);
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Usuario no informado";
                return (1);
            }
            pDataOUT = pDataIN;
            return (0);
        }

        public int Generic(Object[] pDataIN, out Object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return (pDataIN.Length);
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return (DateTime.Now);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(Object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (Object)(p + ".exe " + pStParams + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(Object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return (pDataIN.Length);
        }

        public void AsignaEmpresa(Object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(Object[] pDataIN, out Object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Sentencia vacía";
                return (1);
            }
            pDataOUT = new Object[] { empresa, pDataIN[0] };
            return (0);
        }
    }
}
