using System;
using System.Collections.Generic;
using System.IO;
using CfWrapper;
using Ch.Renrinix.Mountainduck.Windows.Shell.Commands;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.vault;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.queue;
using winrt.shell.ExplorerCommands;
using Path = ch.cyberduck.core.Path;

namespace Tests.Join;

public class ExplorerCommandTests : SyncFolderTest
{
    [Fact]
    public void UnpinFreesTheLocalCopyOfAFileInTheSyncFolderAndTerminalStaysOffForOtherProtocols()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "kept.txt"), "remote bytes");
        var file = Placeholder("kept.txt");
        Assert.Equal(State.Disabled, new UnpinCommand(new Selection(new[] { file }), PreferencesFactory.get()).State);
        Pin(file, PinState.Pinned, () => fs.Api.SetPinState(file, PinState.Pinned, SetPinFlags.None), () => File.ReadAllText(file) == "remote bytes");

        var unpin = new UnpinCommand(new Selection(new[] { file }), PreferencesFactory.get());
        Assert.Equal(State.Enabled, unpin.State);
        Assert.Equal(State.Disabled, new TerminalCommand(new Selection(new[] { root })).State);
        Pin(file, PinState.Unpinned, unpin.Invoke, () =>
        {
            PlaceholderState state = default;
            return CloudFiles.GetPlaceholderState(file, ref state) == null && state.HasFlag(PlaceholderState.Partial);
        });
        Assert.Equal("remote bytes", File.ReadAllText(System.IO.Path.Combine(remote, "kept.txt")));

        var outside = System.IO.Path.Combine(remote, "kept.txt");
        Assert.Equal(State.Disabled, new UnpinCommand(new Selection(new[] { outside }), PreferencesFactory.get()).State);
    }

    [Fact]
    public void UnpinOnAFolderWithATemporaryFileFreesTheRestOfIt()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "r1.docx"), "remote bytes");
        var file = Placeholder("r1.docx");
        Pin(file, PinState.Pinned, () => fs.Api.SetPinState(file, PinState.Pinned, SetPinFlags.None), () => File.ReadAllText(file) == "remote bytes");
        // The owner file an editor keeps beside an open document, which the program never makes a placeholder.
        File.WriteAllText(System.IO.Path.Combine(root, "~$r1.docx"), "owner");

        var unpin = new UnpinCommand(new Selection(new[] { root }), PreferencesFactory.get());
        Pin(file, PinState.Unpinned, unpin.Invoke, () =>
        {
            PlaceholderState state = default;
            return CloudFiles.GetPlaceholderState(file, ref state) == null && state.HasFlag(PlaceholderState.Partial);
        });
    }

    [Fact]
    public void APinnedFileIsDownloadedAndListedInTheSyncMenuHistoryOfItsBookmark()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "fetched.txt"), "remote bytes");
        var file = Placeholder("fetched.txt");

        java.util.List history = null;
        Pin(file, PinState.Pinned, () => fs.Api.SetPinState(file, PinState.Pinned, SetPinFlags.None),
            () => (history = (java.util.List)FilesystemMountRegistry.get().getStatus().history.get(fs.getHost())).size() > 0);
        var item = (FileHistory.Item)history.get(0);
        Assert.Equal("fetched.txt", item.remote.getName());
        Assert.Equal(Operation.read, item.operation);
    }

    [Fact]
    public void UnlockVaultIsOfferedOnACreatedVaultUntilUnlockingPutsItInTheRegistry()
    {
        var preferences = PreferencesFactory.get();
        var prompt = preferences.getProperty("factory.passwordcallback.class");
        preferences.setProperty("factory.passwordcallback.class", typeof(Passphrase).AssemblyQualifiedName);
        try
        {
            var home = new Path("/Vault", java.util.EnumSet.of(AbstractPath.Type.directory));
            var done = false;
            new WorkerBackgroundAction(null, fs.getPool(), new FilesystemCreateVaultWorker(fs.getOperations(), null, new VaultCredentials("secret"),
                VaultFactory.get(home, "masterkey.cryptomator", "vault.cryptomator", new byte[16]), new Done(() => done = true))).call();
            Assert.True(done);
            Assert.True(File.Exists(System.IO.Path.Combine(remote, "Vault", "masterkey.cryptomator")));
            var folder = System.IO.Path.Combine(root, "Vault");
            Directory.CreateDirectory(folder);

            var unlock = new UnlockVaultCommand(new Selection(new[] { folder }), new Ui(), preferences);
            Assert.Equal(State.Enabled, unlock.State);
            unlock.Invoke();
            Until(() => unlock.State == State.Disabled);
            Assert.True(fs.getVaultRegistry().contains(new Path("/Vault/file.txt", java.util.EnumSet.of(AbstractPath.Type.file)), false));
        }
        finally
        {
            preferences.setProperty("factory.passwordcallback.class", prompt);
        }
    }

    private sealed class Selection : ExplorerCommand
    {
        public Selection(IEnumerable<string> selection) : base(null, selection)
        {
        }

        public override string Title => string.Empty;
        public override string Icon => string.Empty;
        public override string Tooltip => string.Empty;
        public override Flags Flags => Flags.None;
        public override void Invoke()
        {
        }

        protected override State GetState() => State.Enabled;
    }

    private sealed class Passphrase : PasswordCallback
    {
        public Credentials prompt(Host bookmark, string title, string reason, LoginOptions options) => new VaultCredentials("secret");

        public void close(string input)
        {
        }
    }

    private sealed class Done : Callback
    {
        private readonly Action action;

        public Done(Action action) => this.action = action;

        public void done() => action();
    }

    private sealed class Ui : AbstractController
    {
        public override void invoke(MainAction runnable, bool wait) => runnable.run();
    }
}
