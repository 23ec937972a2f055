/*
 * Gives a device identifier by hashing the package-specific hardware token with MD5 and
 * hex-encoding the digest, and declares a struct laid out for native OS version data.
 */
using Windows.System.Profile; 
using System.Runtime.InteropServices; 

namespace BravaNor.Libs.Helpers 
{ 
    public static class DeviceInfosHelper
    {
        #region Dlls 
        /// <summary>
        /// Fields keep their declaration order for marshalling, and CSDVersion is marshalled as an
        /// inline string of 128 characters.
        /// </summary>
        public struct OsVersionInfoEx 
        { 
           public uint OSVersionInfoSize; 
           public uint MajorVersion; 
           public uint MinorVersion; 
           public uint BuildNumber; 
           public uint PlatformId; 
           [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] 
           public string CSDVersion; 
           public ushort ServicePackMajor; 
           public ushort ServicePackMinor; 
           public ushort SuiteMask; 
           public byte ProductType; 
           public byte Reserved; 
        } 
         
         
        #endregion 
         
        #region PUBLIC/INTERNAL METHODS 
        public static string GetDeviceID() 
        { 
            // A null nonce requests the token without one; MD5 yields 16 bytes, so the result has
            // 32 hex characters.
            var hwToken = HardwareIdentification.GetPackageSpecificToken(null); 
            var hardwareId = hwToken.Id;
            var hasher = Windows.Security.Cryptography.Core.HashAlgorithmProvider.OpenAlgorithm("MD5"); 
            var hashed = hasher.HashData(hardwareId); 
            return Windows.Security.Cryptography.CryptographicBuffer.EncodeToHexString(hashed); 
        } 
        #endregion 
    } 
} 
