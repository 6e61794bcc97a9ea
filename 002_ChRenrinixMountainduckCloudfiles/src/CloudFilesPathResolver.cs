/*
 * Maps a local file inside the mounted folder back to its remote Path. It takes the path relative
 * to the local folder of the working directory and turns Windows separators into slashes. The
 * composer then joins this to the working directory as a file or directory.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core;

    using ch.renrinix.mountainduck.fs;

    using java.util;

    using System;

    public class CloudFilesPathResolver {
        private readonly PathFilenameComposer composer;
        private readonly MountResolver mount;
        private readonly WorkdirRetrieval workdir;

        public CloudFilesPathResolver(FilesystemOperations operations) : this(operations.getComposer(), new FilesystemMountResolver(operations),
            operations) {
        }

        public CloudFilesPathResolver(PathFilenameComposer composer, MountResolver mount, WorkdirRetrieval workdir) {
            this.composer = composer;
            this.mount = mount;
            this.workdir = workdir;
        }

        public Path resolve(Local l) {
            return composer.compose(workdir.getWorkdir(), Translate(ToRelativePath(l.getAbsolute())),
                l.isDirectory() ? EnumSet.of(AbstractPath.Type.directory) : EnumSet.of(AbstractPath.Type.file));
        }

        private static string Translate(string path) {
            // Double backslashes are replaced first, so a pair yields one slash rather than two.
            return path.Replace("\\\\", "/").Replace("\\", "/");
        }

        private string ToRelativePath(string absolute) {
            return GetRemoteRelativePath(mount.resolve(workdir.getWorkdir()).getAbsolute(), absolute);
        }

        /// <summary>
        /// Gets a relative path from one path to another, starting from a specified comparison path
        /// </summary>
        public static string GetRemoteRelativePath(string fromPath, string toPath) {
            // Equal paths give ".", which becomes an empty string. For example, from C:\Sync\X to
            // C:\Sync\X\a\b.txt gives a\b.txt, translated to a/b.txt.
            string relativeTo = System.IO.Path.GetRelativePath(fromPath, toPath);
            return Translate(relativeTo switch {
                "." => String.Empty,
                _ => relativeTo
            });
        }
    }
}
