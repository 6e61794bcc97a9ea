/*
 * Hides or shows a drive letter in Explorer by toggling its bit in the user's NoDrives policy
 * mask, with A as bit 0. For example, D sets bit 3 (value 8), leaving the other bits unchanged.
 */
using Ch.Renrinix.Mountainduck.Core.Services.Interfaces;
using Microsoft.Win32;

namespace Ch.Renrinix.Mountainduck.Core.Services
{
    public class DriveService : IDriveService
    {
        private const string Key = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";

        public void Filter(char letter, bool hide)
        {
            using var key = Registry.CurrentUser.CreateSubKey(Key);
            var mask = (int)(key.GetValue("NoDrives") ?? 0);
            var bit = 1 << (char.ToUpperInvariant(letter) - 'A');
            key.SetValue("NoDrives", hide ? mask | bit : mask & ~bit, RegistryValueKind.DWord);
        }
    }
}
