using System.Runtime.InteropServices;

namespace SyreVan.Speech.SpeechEngines.Dbur;

[ComImport]
[Guid("521C0974-8325-4935-9D41-CAD53A7C5DB0")]
[CoClass(typeof(APIClass))]
public interface IAPI : _IAPI, __IAPI_Event
{
}

[ComImport]
[Guid("2A995AE6-3BF0-46D0-B8C8-298BFA3F1AF7")]
[ClassInterface(ClassInterfaceType.None)]
public class APIClass
{
}
