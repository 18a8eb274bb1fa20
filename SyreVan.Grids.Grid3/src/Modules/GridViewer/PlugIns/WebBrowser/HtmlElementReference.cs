/*
 * Refers to a DOM element by its frame identifier plus its element id string, with value equality
 * over both. AsJson renders the reference as a JavaScript object literal.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public sealed class HtmlElementReference
  {
    public ulong FrameIdentifier { get; set; }

    public string ElementID { get; set; }

    public HtmlElementReference(ulong frameIdentifier, string elementID)
    {
      FrameIdentifier = frameIdentifier;
      ElementID = elementID;
    }

    /// <summary>
    /// Leaves FrameIdentifier at 0 and ElementID null.
    /// </summary>
    public HtmlElementReference()
    {
      
    }

    public override bool Equals(object obj)
    {
      var reference = obj as HtmlElementReference;
			return reference != null 
						 && FrameIdentifier == reference.FrameIdentifier 
						 && ElementID == reference.ElementID;
    }

    public override int GetHashCode()
    {
      // The hash follows both settable properties, so changing them while the instance is a key in
      // a hashed collection makes it unfindable.
      var hashCode = 407329943;
      hashCode = hashCode * -1521134295 + FrameIdentifier.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ElementID);
      return hashCode;
    }

    public static bool operator ==(HtmlElementReference reference1, HtmlElementReference reference2)
    {
      return EqualityComparer<HtmlElementReference>.Default.Equals(reference1, reference2);
    }

    public static bool operator !=(HtmlElementReference reference1,
      HtmlElementReference reference2)
    {
      return !(reference1 == reference2);
    }

    public string AsJson()
    {
      // For example, frame 3 with id "e7" gives "{ frameIdentifier: 3, elementId: 'e7' }".
      return $"{{ frameIdentifier: {FrameIdentifier}, elementId: '{ElementID}' }}";
    }
	}
}
