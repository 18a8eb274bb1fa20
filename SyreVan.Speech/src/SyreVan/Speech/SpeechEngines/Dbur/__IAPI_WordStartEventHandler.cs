/*
 * Handler signature for the word-start notification; it receives the word's index.
 */
using System.Runtime.InteropServices;

namespace SyreVan.Speech.SpeechEngines.Dbur;

[ComVisible(false)]
public delegate void __IAPI_WordStartEventHandler([In] int WordIndex);
