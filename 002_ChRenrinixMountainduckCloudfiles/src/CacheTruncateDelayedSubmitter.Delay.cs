/*
 * Builds the delayed cache truncation submitter. The base class gets the delay and a callback that
 * wraps the given callback together with metadata, workdir, alias resolver and file id mapper.
 */
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.cache;
using ch.renrinix.mountainduck.sync.metadata;

namespace Ch.Renrinix.Mountainduck.Cloudfiles
{
    public partial class CacheTruncateDelayedSubmitter
    {
        /// <summary>
        /// The alias resolver is handed only to the wrapping callback. Only the workdir, metadata
        /// and file id mapper are also kept on this instance.
        /// </summary>
        public CacheTruncateDelayedSubmitter(CacheTruncateCallback callback, WorkdirRetrieval workdir, MetadataService metadata,
            FileidMapper fileid, ch.renrinix.mountainduck.service.LocalAliasResolver alias, long delay) : base(new SubmitterCacheTruncateCallback(callback, metadata,
            workdir, alias, fileid), delay)
        {
            this.workdir = workdir;
            this.metadata = metadata;
            this.fileid = fileid;
        }
    }
}
