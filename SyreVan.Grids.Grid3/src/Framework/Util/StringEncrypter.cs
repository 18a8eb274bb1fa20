/*
 * Encrypts strings to Base64 text and back. Both directions use one encrypter, created by passing
 * the device's unique ID to the encrypter factory. Blank input gives null both ways. Decrypt turns
 * any failure into a logged warning and null.
 */
using System;
using System.IO;
using System.Text;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.IO;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class StringEncrypter
    {
        /// <summary>
        /// Created once, on first use of the class, through the global service container. Both
        /// services must be registered by then.
        /// </summary>
        private static readonly IContentEncrypter MachineSpecificEncrypter = ServiceContainer.GlobalInstance.GetService<IContentEncrypterFactory>()
            .CreateContentEncrypter(ServiceContainer.GlobalInstance.GetService<IPlatformInformationService>().CreateOnlineGridsDevice().UniqueId);

        public static string Encrypt( string value )
        {
            if( string.IsNullOrWhiteSpace( value ) )
                return null;

            using( MemoryStream outStream = new MemoryStream() )
            {
                // UTF-16 (Encoding.Unicode) is used here and in Decrypt, so the two must stay in
                // step.
                MachineSpecificEncrypter.Encrypt( Encoding.Unicode.GetBytes( value ), outStream );

                return Convert.ToBase64String( outStream.ToArray() );
            }
        }

        public static string Decrypt( string value )
        {
            if( string.IsNullOrWhiteSpace( value ) )
                return null;

            try
            {
                byte[] bytes = MachineSpecificEncrypter.Decrypt( Convert.FromBase64String( value ) ).ToBytes();

                return Encoding.Unicode.GetString( bytes, 0, bytes.Length );
            }
            catch( Exception ex )
            {
                Logger.Instance.WarnFormat( "Failed to decrypt password: {0}", ex );

                return null;
            }
        }
    }
}
