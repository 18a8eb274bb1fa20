/*
 * Describes a live cell that shows the visibility of one selected eye. It adds an eye choice after
 * the appearance parameter, which the eye gaze base class always yields first. The static getter
 * and setter read and write that choice in a CellParameters set through the same key, so the
 * stored value and the definition stay in step.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

/// <summary>
/// Definition of a live cell that shows eye visibility status.
/// </summary>
public class EyeVisiblityLiveCellInfo : EyeGazeLiveCellInfoDefinitionBase
{
    /// <summary>
    /// Key shared by the parameter definition and by GetEyeType and SetEyeType; both must keep
    /// using this one constant for saved values to be found.
    /// </summary>
    private const string _eyeVisibilityTypeKey = "EyeType";

    private EyeVisiblityLiveCellInfo() { }

    /// <summary>
    /// An instance of this class.
    /// </summary>
    public static readonly EyeVisiblityLiveCellInfo Instance = new();
    public override bool SymbolizeCommandPreview => true;

    public override ISymbol Image => new LibrarySymbol("[GRID3X]eg_eye_visibility.wmf");

    public override string CellSubType => "Settings.EyeVisibility";

    public override string DisplayName => StringTranslator.T("Eye visibility", "Live Cell Types");

    public override string ShortDescription => StringTranslator.T("Display the current visibility of the selected eye.", "Live Cell Types");

    public override string LongDescription => StringTranslator.T("Display the current visibility of the selected eye. You can select which eye data is being displayed.\n\nYou can choose if this cell has colour coding or matches your grid sets styling.\n\nIf your camera does not support this feature the cell will be hidden.", "Live Cell Types");

    /// <summary>
    /// Lets several cells of this type exist at once, each with its own EyeType parameter.
    /// </summary>
    public override bool ThereCanOnlyBeOne => false;

    /// <summary>
    /// Casts the stored value straight to EyeVisiblityType, so the parameters must come from this
    /// definition, whose default eye is Left.
    /// </summary>
    public static EyeVisiblityType GetEyeType(CellParameters parameters) =>
        (EyeVisiblityType)parameters[_eyeVisibilityTypeKey].Value;

    public static void SetEyeType(CellParameters parameters, EyeVisiblityType appearance) =>
        parameters[_eyeVisibilityTypeKey].Value = appearance;

    public override IEnumerable<ParameterDefinition> AdditionalParameterDefinitions
    {
        get
        {
            yield return new EnumParameterDefinition<EyeVisiblityType>(_eyeVisibilityTypeKey, defaultValue: EyeVisiblityType.Left);
        }
    }
}
