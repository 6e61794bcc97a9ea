/*
 * Tests the Windows shell commands and the navigation handler against a SyncFolderTest sync
 * folder. The handler maps local folders to remote paths to watch, UnpinCommand frees
 * placeholders, a pinned file's download shows up in the sync history, and UnlockVaultCommand
 * opens vaults made with FilesystemCreateVaultWorker. Selection is an empty command used only to
 * hand paths to the commands under test. Passphrase answers password prompts from a static queue
 * and records the reasons, and Ui runs main-thread work inline. Unlock swaps the password callback
 * factory class and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CfWrapper;
using Ch.Renrinix.Mountainduck.Windows.Shell.Commands;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.vault;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.metadata;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.windows.Services;
using winrt.shell.ExplorerCommands;
using Path = ch.cyberduck.core.Path;

namespace Tests.Join;

public class ExplorerCommandTests : SyncFolderTest
{
    [Fact]
    public void ExplorerShowingTheSyncFolderOrASubfolderWatchesThatFolderOnTheRemote()
    {
        // ExplorerNavigateHandler as the shell's navigation reaches it; its COM hook and dispatcher thread are not here.
        var handler = (ExplorerNavigateHandler)RuntimeHelpers.GetUninitializedObject(typeof(ExplorerNavigateHandler));
        GC.SuppressFinalize(handler);
        // Each of these fields gets a new empty instance of its own type from its parameterless
        // constructor, since no constructor ran.
        foreach (var field in typeof(ExplorerNavigateHandler).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name is "monitors" or "revMonitors" or "sessionCache"))
            field.SetValue(handler, Activator.CreateInstance(field.FieldType));
        typeof(ExplorerNavigateHandler).GetField("registry", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(handler, FilesystemMountRegistry.get());
        // Invokes the private Monitor with the folder as a file URI and returns the remote path
        // the monitor it gives back watches.
        string Watched(string folder)
        {
            var monitor = typeof(ExplorerNavigateHandler).GetMethod("Monitor", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(handler, new object[] { new Uri(folder).AbsoluteUri });
            return ((Path)monitor.GetType().GetProperty("Path")!.GetValue(monitor)).getAbsolute();
        }

        Directory.CreateDirectory(System.IO.Path.Combine(remote, "docs"));
        // The sync folder root maps to "/" and its docs subfolder to "/docs".
        Assert.Equal("/", Watched(root));
        Assert.Equal("/docs", Watched(System.IO.Path.Combine(root, "docs")));
    }

    [Fact]
    public void UnpinFreesTheLocalCopyOfAFileInTheSyncFolderAndTerminalStaysOffForOtherProtocols()
    {
        File.WriteAllText(System.IO.Path.Combine(remote, "kept.txt"), "remote bytes");
        var file = Placeholder("kept.txt");
        // A file that has not been downloaded can't be unpinned, so the command is disabled.
        Assert.Equal(State.Disabled, new UnpinCommand(new Selection(new[] { file }), PreferencesFactory.get()).State);
        // Pinning downloads the file, and the wait ends once the local copy reads the remote
        // bytes.
        Pin(file, PinState.Pinned, () => fs.Api.SetPinState(file, PinState.Pinned, SetPinFlags.None), () => File.ReadAllText(file) == "remote bytes");

        var unpin = new UnpinCommand(new Selection(new[] { file }), PreferencesFactory.get());
        Assert.Equal(State.Enabled, unpin.State);
        // Terminal is disabled on this bookmark's sync folder.
        Assert.Equal(State.Disabled, new TerminalCommand(new Selection(new[] { root })).State);
        Pin(file, PinState.Unpinned, unpin.Invoke, () =>
        {
            PlaceholderState state = default;
            // The wait ends once the placeholder's state reads back without error and has the
            // Partial flag, so its content is no longer held locally.
            return CloudFiles.GetPlaceholderState(file, ref state) == null && state.HasFlag(PlaceholderState.Partial);
        });
        // Unpinning frees only the local copy; the remote file keeps its bytes.
        Assert.Equal("remote bytes", File.ReadAllText(System.IO.Path.Combine(remote, "kept.txt")));

        var outside = System.IO.Path.Combine(remote, "kept.txt");
        // The same file by its remote path lies outside the sync folder, so the command is
        // disabled.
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

        // Unpin is invoked on the root folder while the owner file sits beside the placeholder,
        // and the pinned file must still end up freed.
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
        // The download is recorded as a read of the remote file.
        Assert.Equal(Operation.read, item.operation);
    }

    [Fact]
    public void UnlockVaultIsOfferedOnAVaultsFolderAndNotOnAPlainOneUntilUnlockingPutsItInTheRegistry()
    {
        var folder = Vault("Vault");
        var plain = Directory.CreateDirectory(System.IO.Path.Combine(root, "docs")).FullName;
        // A folder with no vault files gets a disabled Unlock Vault.
        Assert.Equal(State.Disabled, new UnlockVaultCommand(new Selection(new[] { plain }), new Ui(), PreferencesFactory.get()).State);

        var unlock = new UnlockVaultCommand(new Selection(new[] { folder }), new Ui(), PreferencesFactory.get());
        Assert.Equal(State.Enabled, unlock.State);
        Unlock(unlock, "secret");
        // After unlocking, the vault registry claims a path inside the vault.
        Assert.True(fs.getVaultRegistry().contains(new Path("/Vault/file.txt", java.util.EnumSet.of(AbstractPath.Type.file)), false));
    }

    [Fact]
    public void AWrongPassphraseIsRefusedAndAskedForAgainUntilTheRightOneUnlocksTheVault()
    {
        var unlock = new UnlockVaultCommand(new Selection(new[] { Vault("Vault") }), new Ui(), PreferencesFactory.get());

        // "wrong" is refused, the prompt comes back, and "secret" unlocks.
        var reasons = Unlock(unlock, "wrong", "secret");

        Assert.Equal(2, reasons.Count);
        // The second prompt gives a different reason from the first.
        Assert.NotEqual(reasons[0], reasons[1]);
    }

    [Fact]
    public void AVaultCreatedWhileSyncIsPausedIsCompleteOnceSyncResumes()
    {
        // The queue is paused before the vault is made, yet the worker writes the vault config to
        // the remote at once.
        fs.getQueue().pause(SyncQueue.Status.paused);
        var home = Create("Paused");
        Assert.True(File.Exists(System.IO.Path.Combine(remote, "Paused", "vault.cryptomator")));

        fs.getQueue().resume(Filesystem.Resume.user);

        // Once the resumed queue has stopped, the vault folder carries no error in its metadata
        // and the remote holds exactly the two files, compared in sorted order.
        Until(() => fs.getQueue().getStatus() == SyncQueue.Status.stopped);
        Assert.Null(fs.getMetadataService().read(home, MetadataStorage.Key.error));
        Assert.Equal(new[] { "masterkey.cryptomator", "vault.cryptomator" },
            Directory.GetFiles(System.IO.Path.Combine(remote, "Paused")).Select(System.IO.Path.GetFileName).Order());
    }

    // A vault created through the program's worker with the passphrase "secret", and its folder in the sync folder with the masterkey's placeholder.
    private string Vault(string name)
    {
        // The vault is made on the remote first; the local folder and the masterkey's placeholder
        // follow.
        Create(name);
        var folder = Directory.CreateDirectory(System.IO.Path.Combine(root, name)).FullName;
        Placeholder(name + "/masterkey.cryptomator");
        return folder;
    }

    private Path Create(string name)
    {
        // Makes the vault at "/name" with the bookmark's vault preferences and the passphrase
        // "secret". call runs the worker on this thread, so done is already set when the assert
        // runs.
        var home = new Path("/" + name, java.util.EnumSet.of(AbstractPath.Type.directory));
        var preferences = HostPreferencesFactory.get(bookmark);
        var done = false;
        new WorkerBackgroundAction(null, fs.getPool(), new FilesystemCreateVaultWorker(fs.getOperations(), null, new VaultCredentials("secret"),
            VaultFactory.get(home, preferences.getProperty("cryptomator.vault.masterkey.filename"), preferences.getProperty("cryptomator.vault.config.filename"),
                System.Text.Encoding.UTF8.GetBytes(preferences.getProperty("cryptomator.vault.pepper"))), new Done(() => done = true))).call();
        Assert.True(done);
        return home;
    }

    // Invokes the command with the password prompt answering the passphrases given in turn, and gives the reasons the prompt was shown with.
    private static List<string> Unlock(UnlockVaultCommand unlock, params string[] answers)
    {
        var preferences = PreferencesFactory.get();
        var prompt = preferences.getProperty("factory.passwordcallback.class");
        preferences.setProperty("factory.passwordcallback.class", typeof(Passphrase).AssemblyQualifiedName);
        // Answers and reasons are static because the factory makes its own Passphrase.
        Passphrase.Answers = new Queue<string>(answers);
        Passphrase.Reasons.Clear();
        try
        {
            unlock.Invoke();
            // The command turning disabled is taken as the sign that the unlock has ended.
            Until(() => unlock.State == State.Disabled);
        }
        finally
        {
            preferences.setProperty("factory.passwordcallback.class", prompt);
        }
        // A single static list that the next call clears, so read it before unlocking again.
        return Passphrase.Reasons;
    }

    private sealed class Selection : ExplorerCommand
    {
        /// <summary>
        /// A command with no owner and the given paths, which the real commands are built from.
        /// </summary>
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
        public static Queue<string> Answers = new Queue<string>();
        public static readonly List<string> Reasons = new List<string>();

        public Credentials prompt(Host bookmark, string title, string reason, LoginOptions options)
        {
            Reasons.Add(reason);
            // Once the queue is empty the prompt throws LoginCanceledException, which ends any
            // further asking.
            return Answers.TryDequeue(out var answer) ? new VaultCredentials(answer) : throw new ch.cyberduck.core.exception.LoginCanceledException();
        }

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
        /// <summary>
        /// Runs the action at once on the calling thread, whatever wait says.
        /// </summary>
        public override void invoke(MainAction runnable, bool wait) => runnable.run();
    }
}
