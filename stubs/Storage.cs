// Stand-in for XNA 3.1's storage (StorageDevice, StorageContainer): the device is this machine's
// disk, and a container is the folder SavedGames/<name> under the current directory.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }
        public bool IsConnected { get { return true; } }
        public StorageContainer OpenContainer(string titleName) { return new StorageContainer(titleName); }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", titleName);
            Directory.CreateDirectory(Path);
        }
        public string Path { get; private set; }
        public void Dispose() { }
    }
}
