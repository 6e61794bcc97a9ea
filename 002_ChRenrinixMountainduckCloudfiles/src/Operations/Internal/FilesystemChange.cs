/*
 * Holds one filesystem change as an immutable record: its WatcherChangeTypes kind, file
 * identifiers, size, timestamps, attributes and current and previous paths.
 */
using System;
using System.IO;
namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;

/// <summary>
/// As a record, two changes compare equal only when every field matches.
/// </summary>
internal sealed record FilesystemChange(
    WatcherChangeTypes ChangeType,
    string? FileId,
    string? ParentId,
    string? PreviousFileId,
    long FileSize,
    DateTime LastModificationTime,
    DateTime LastChangeTime,
    DateTime LastAccessTime,
    DateTime CreationTime,
    bool ContentChanged,
    FileAttributes Attributes,
    string? Path,
    string? PreviousPath,
    bool IsAsync
);
