using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;


namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string servidor, string servicio)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            KnownTypes.Apply(factory.Endpoint);
        }

        public T Channel
        {
            // Each read makes a new channel from the same factory, so a caller must keep the one
            // it got. Against a per-session service, each new channel starts a session with no
            // login.
            get { return factory.CreateChannel(); }
        }
    }

    // Mono ignores [ServiceKnownType] on synchronous operations: each operation's serializer
    // gets that operation's own known types here, on the client and on the service alike.
    public static class KnownTypes
    {
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new OperationKnownTypes(operation));
            }
        }

        private class OperationKnownTypes : DataContractSerializerOperationBehavior
        {
            private OperationDescription operation;

            public OperationKnownTypes(OperationDescription operation) : base(operation)
            {
                this.operation = operation;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                List<Type> types = new List<Type>(knownTypes);
                types.AddRange(operation.KnownTypes);
                return base.CreateSerializer(type, name, ns, types);
            }
        }
    }
}
