using System.Text;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Framework.Util;

/// <summary>Content encrypters keyed by the key material given (such as this computer's id, for the passwords it keeps).</summary>
public sealed class ContentEncrypterFactory : IContentEncrypterFactory
{
	public IContentEncrypter CreateContentEncrypter(string keyMaterial) => new ContentEncrypter(Encoding.UTF8.GetBytes(keyMaterial));
}
