/*
 * Collects placeholder entries for the items of one directory and creates them in a single batch
 * through CreatePlaceholdersContext. Add maps a path's remote attributes onto a
 * CreatePlaceholderInfo named after the item's local file and queues it as a file or a directory.
 * TryExecute then runs the batch and hands back the per-item results together with any exception,
 * instead of throwing.
 */
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;
using Ch.Renrinix.Mountainduck.Core.System;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.sync.option;
using CfWrapper;
using System.Collections.Generic;
using Windows.Security.Cryptography;
using Windows.Storage.Streams;

namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations;

// see https://stackoverflow.com/questions/78332351/create-placeholder-files-using-cfapi-createplaceholders
public sealed class CreatePlaceholders
{
    private readonly CreatePlaceholdersContext context;

    private readonly MountResolver resolver;

    private readonly SyncOption options;

    public CreatePlaceholders(CreatePlaceholdersContext context, MountResolver resolver, SyncOption options)
    {
        this.context = context;
        this.resolver = resolver;
        this.options = options;
    }

    public void Add(Path path, PathAttributes attr)
    {
        Local local = resolver.resolve(path);
        // Every placeholder gets the same fixed item version, stored as the UTF-8 bytes of this
        // string.
        string version = "-";
        IBuffer itemVersion = CryptographicBuffer.ConvertStringToBinary(version, BinaryStringEncoding.Utf8);
        var info = Map(local.getName(), attr);
        if (path.isDirectory())
        {
            // CF_PLACEHOLDER_CREATE_FLAG_DISABLE_ON_DEMAND_POPULATION = 0x1
            if (options.include(path))
            {
                // Directories that the sync options include are created with on-demand population
                // disabled; excluded directories keep the default on-demand behaviour.
                info.Flags |= PlaceholderCreateFlags.DisableOnDemandPopulation;
            }

            context.AddDirectory(info, itemVersion);
        }
        else
        {
            context.AddFile(info, attr.getSize(), itemVersion);
        }
    }

    public global::System.Exception? TryExecute(out IReadOnlyList<PlaceholderCreateResult> createResult)
    {
        Marker? begin = Marker.Builder($"Create Placeholders for {context.Items.Count} items in {context.Path}");
        // Exceptions are returned to the caller rather than rethrown. Results are assigned in
        // finally, so the out parameter is set even when Execute fails, and the marker is closed
        // either way.
        try
        {
            context.Execute();

            return null;
        }
        catch (global::System.Exception e)
        {
            return e;
        }
        finally
        {
            begin?.close();
            createResult = context.Results;
        }
    }

    /// <summary>
    /// ChangeTime and LastWriteTime both come from the remote modification date, and every time is
    /// converted from Java epoch milliseconds.
    /// </summary>
    private static CreatePlaceholderInfo Map(string name, PathAttributes attr) =>
        new CreatePlaceholderInfo()
        {
            FileName = name,
            Flags = PlaceholderCreateFlags.MarkInSync, // CF_PLACEHOLDER_CREATE_FLAG_MARK_IN_SYNC - required else on placeholder hydration files are still written as partials
            CreationTime = DateTimeFactory.FromJavaMilliseconds(attr.getCreationDate()),
            ChangeTime = DateTimeFactory.FromJavaMilliseconds(attr.getModificationDate()),
            LastWriteTime = DateTimeFactory.FromJavaMilliseconds(attr.getModificationDate()),
            AccessTime = DateTimeFactory.FromJavaMilliseconds(attr.getAccessedDate()),
        };
}
