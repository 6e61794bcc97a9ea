/*
 * WCF service contract listing the operations callable on this instance: connect, new instance,
 * OAuth result URI, opening a bookmark path, quick connect by URI, registering a license or
 * profile by path, and querying or setting properties by name.
 */
using System;
using System.ServiceModel;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    [ServiceContract()]
    interface IMountainDuck
    {
        [OperationContract()]
        void Connect();

        [OperationContract()]
        void NewInstance();

        [OperationContract()]
        bool OAuth(Uri result);

        [OperationContract()]
        void OpenBookmark(string path);

        [OperationContract()]
        void QueryProperty(string propertyName);

        [OperationContract()]
        void QuickConnect(string uri);

        [OperationContract()]
        void RegisterLicense(string path);

        [OperationContract()]
        void RegisterProfile(string path);

        [OperationContract()]
        void SetProperty(string propertyName, string value);
    }
}
