// Stand-in for the ch.cyberduck core library: reads the headers of the selected files; a header whose values differ is kept without value.
namespace ch.cyberduck.core.worker
{
    public class ReadMetadataWorker : FeatureWorker<Headers, java.util.Map>
    {
        public ReadMetadataWorker(java.util.List files) : base(files)
        {
        }

        public override java.util.Map execute(Session session)
        {
            var feature = Feature(session);
            java.util.Map result = null;
            Each(file =>
            {
                var metadata = feature.getMetadata(file);
                if (result == null)
                {
                    result = new java.util.HashMap();
                    for (var k = metadata.keySet().iterator(); k.hasNext();)
                    {
                        var key = k.next();
                        result.put(key, metadata.get(key));
                    }
                    return;
                }
                for (var i = metadata.keySet().iterator(); i.hasNext();)
                {
                    var key = i.next();
                    if (!Equals(result.get(key), metadata.get(key))) result.put(key, null);
                }
            });
            return result ?? new java.util.HashMap();
        }
    }
}
