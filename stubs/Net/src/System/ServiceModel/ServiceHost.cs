// Stand-in for WCF (System.ServiceModel): serves one instance's contracts on named pipes, calls run on the opener's synchronization context.
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.ServiceModel.Channels;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace System.ServiceModel
{
    public class ServiceHost
    {
        private readonly object instance;
        private readonly object gate = new object();
        private readonly List<(Type Contract, string Pipe)> endpoints = new List<(Type, string)>();
        private CancellationTokenSource cancel;
        private SynchronizationContext context;

        /// <summary>
        /// The instance's service behavior is never read and the base addresses are dropped,
        /// whereas WCF rejects a singleton instance whose InstanceContextMode is not Single.
        /// </summary>
        public ServiceHost(object singletonInstance, params Uri[] baseAddresses)
        {
            instance = singletonInstance;
        }

        /// <summary>
        /// The binding is ignored: every endpoint takes one JSON request and one JSON reply per
        /// pipe connection instead of going through WCF's channel stack.
        /// </summary>
        public void AddServiceEndpoint(Type implementedContract, Binding binding, Uri address)
        {
            endpoints.Add((implementedContract, PipeWire.PipeName(address)));
        }

        public void Open()
        {
            context = SynchronizationContext.Current;
            cancel = new CancellationTokenSource();
            foreach (var (contract, pipe) in endpoints) {
                _ = Listen(contract, pipe, Server(pipe), cancel.Token);
            }
        }

        /// <summary>
        /// Only stops accepting connections; calls already being served run on, unlike WCF's Close,
        /// which waits for outstanding calls.
        /// </summary>
        public void Close()
        {
            cancel?.Cancel();
        }

        private static NamedPipeServerStream Server(string pipe) =>
            new NamedPipeServerStream(pipe, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

        private async Task Listen(Type contract, string pipe, NamedPipeServerStream server, CancellationToken token)
        {
            while (true) {
                try {
                    await server.WaitForConnectionAsync(token);
                } catch (OperationCanceledException) {
                    server.Dispose();
                    return;
                }
                var connected = server;
                server = Server(pipe);
                _ = Task.Run(() => Serve(contract, connected));
            }
        }

        private void Serve(Type contract, NamedPipeServerStream connection)
        {
            using (connection) {
                try {
                    var request = JsonDocument.Parse(PipeWire.Read(connection)).RootElement;
                    var name = request.GetProperty("m").GetString();
                    var args = request.GetProperty("a");
                    var method = contract.GetMethods().First(m => m.Name == name && m.GetParameters().Length == args.GetArrayLength());
                    var values = method.GetParameters().Select((p, i) => args[i].Deserialize(p.ParameterType)).ToArray();
                    object result = null;
                    Exception fault = null;
                    SendOrPostCallback call = _ => {
                        try {
                            result = method.Invoke(instance, values);
                        } catch (TargetInvocationException e) {
                            fault = e.InnerException;
                        }
                    };
                    if (context != null) {
                        context.Send(call, null);
                    } else {
                        lock (gate) {
                            call(null);
                        }
                    }
                    PipeWire.Write(connection, JsonSerializer.Serialize(fault == null
                        ? new Dictionary<string, object> { ["r"] = result }
                        : new Dictionary<string, object> { ["e"] = fault.Message }));
                } catch (IOException) {
                }
            }
        }
    }
}
