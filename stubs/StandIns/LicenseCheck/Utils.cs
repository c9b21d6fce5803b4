// Stand-in for the Bellabex.LicenseCheck licence client: the local, encrypted file that keeps the
// launcher's key and the limits it was granted.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Bellabex.LicenseCheck
{
    public static class Utils
    {
        /// <summary>
        /// The launcher's data folder, where the key file lives.
        /// </summary>
        public static string KeyDirectory { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Bellabex", "LauncherV2");

        private static string KeyFile => Path.Combine(KeyDirectory, "launcherv2.key");

        /// <summary>
        /// The stored key, or an empty string when there is none or it cannot be read.
        /// </summary>
        public static string DecryptAndGetLauncherV2Key()
        {
            try
            {
                if (!File.Exists(KeyFile))
                    return string.Empty;
                var data = File.ReadAllBytes(KeyFile);
                using (var aes = CreateAes())
                {
                    var plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
                    return Encoding.UTF8.GetString(plain).Split('\n')[0];
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static bool SaveAndEncryptLauncherV2Key(string key, int programLimit, int categoryLimit)
        {
            try
            {
                Directory.CreateDirectory(KeyDirectory);
                using (var aes = CreateAes())
                {
                    var iv = RandomNumberGenerator.GetBytes(16);
                    var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(key + "\n" + programLimit + "\n" + categoryLimit), iv);
                    var data = new byte[iv.Length + cipher.Length];
                    iv.CopyTo(data, 0);
                    cipher.CopyTo(data, iv.Length);
                    File.WriteAllBytes(KeyFile, data);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only when a key file was there and is now deleted.
        /// </summary>
        public static bool CheckAndDeleteLauncherV2Key()
        {
            try
            {
                if (!File.Exists(KeyFile))
                    return false;
                File.Delete(KeyFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The file is bound to this machine: its key comes from the machine name.
        /// </summary>
        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("LauncherV2:" + Environment.MachineName));
            return aes;
        }
    }
}
