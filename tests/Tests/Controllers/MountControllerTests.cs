using System;
using Splat;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using ch.cyberduck.core;
using ch.cyberduck.core.folder;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Controller;

namespace Tests.Controllers;

// The controller is made without its constructor because its App property reads the WPF Application; the mount action handed to the background is caught and run here.
public class MountControllerTests
{
    public class Background : DispatchProxy
    {
        public object Action;
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "background") Action = args[0];
            return null;
        }
    }

    [Fact]
    public void SyncFolderModeBuildsCloudFilesAndOnlineModeBuildsCbfs()
    {
        SyncPreferences.Apply();
        Splat.Locator.CurrentMutable.RegisterConstant<ICbfsSupport>(new CbfsSupport());
        var controller = DispatchProxy.Create<Controller, Background>();
        var mounts = (MountController)RuntimeHelpers.GetUninitializedObject(typeof(MountController));
        GC.SuppressFinalize(mounts);
        typeof(MountController).GetField("controller", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(mounts, controller);
        Filesystem Connect(string mode)
        {
            var bookmark = new Host(new LocalFolderProtocol(), Directory.CreateTempSubdirectory("mount-remote").FullName);
            bookmark.setProperty("fs.connect.mode", mode);
            ((ConnectCallback)mounts).connect(bookmark, null);
            var action = (FilesystemMountBackgroundAction)((Background)(object)controller).Action;
            return (Filesystem)typeof(FilesystemMountBackgroundAction).GetField("fs", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(action);
        }

        Assert.IsType<CloudFilesFilesystem>(Connect("integrated"));
        Assert.IsType<CBFSFilesystem>(Connect("online"));
        var action = (FilesystemMountBackgroundAction)((Background)(object)controller).Action;
        Assert.Throws<DllNotFoundException>(() => action.call());
    }
}
