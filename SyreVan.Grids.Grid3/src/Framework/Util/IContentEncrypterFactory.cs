/*
 * Builds an IContentEncrypter from a caller-supplied key material string.
 */
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Framework.Util;

public interface IContentEncrypterFactory
{
	IContentEncrypter CreateContentEncrypter(string keyMaterial);
}
