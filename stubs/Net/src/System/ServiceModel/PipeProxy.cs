// Stand-in for WCF (System.ServiceModel): the client channel, sending each contract call over the named pipe.
using System.Collections.Generic;
using System.IO.Pipes;
using System.Reflection;
using System.Text.Json;

namespace System.ServiceModel
{
    /// <summary>
    /// Each call opens its own connection, and the proxy implements only the contract, not WCF's
    /// IClientChannel.
    /// </summary>
    public class PipeProxy : DispatchProxy
    {
        internal string Pipe;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            using var client = new NamedPipeClientStream(".", Pipe, PipeDirection.InOut);
            try {
                client.Connect(1000);
            } catch (TimeoutException e) {
                throw new EndpointNotFoundException($"No service listens on pipe {Pipe}", e);
            }
            PipeWire.Write(client, JsonSerializer.Serialize(new Dictionary<string, object> { ["m"] = method.Name, ["a"] = args ?? Array.Empty<object>() }));
            var reply = JsonDocument.Parse(PipeWire.Read(client)).RootElement;
            if (reply.TryGetProperty("e", out var fault)) {
                throw new CommunicationException(fault.GetString());
            }
            return method.ReturnType == typeof(void) ? null : reply.GetProperty("r").Deserialize(method.ReturnType);
        }
    }
}
