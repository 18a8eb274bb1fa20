/*
 * Supplies what the window-position commands share: two integer parameters keyed x and y, declared
 * by a sealed ParameterDefinitions and read and written through static helpers, plus a
 * non-blocking execution type that derived classes inherit.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    public abstract class ScreenCoordinateCommandDefinitionBase : CommandDefinition
    {
        /// <summary>
        /// Not sealed, so a derived class may override it; the two move commands keep this version.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        #region Parameters

        /// <summary>
        /// Each key is used by both its definition and its helpers, so each helper reads exactly
        /// what the definition declares.
        /// </summary>
        const string XParameterKey = "x", YParameterKey = "y";

        public static int GetX (ParameterDictionary parameters)
        {
            return (int)parameters[XParameterKey].Value;
        }

        public static void SetX(ParameterDictionary parameters, int value)
        {
            parameters[XParameterKey].Value = value;
        }

        public static int GetY(ParameterDictionary parameters)
        {
            return (int)parameters[YParameterKey].Value;
        }

        public static void SetY(ParameterDictionary parameters, int value)
        {
            parameters[YParameterKey].Value = value;
        }


        /// <summary>
        /// Sealed, so every derived command has exactly x and y, each built with 10.
        /// </summary>
        public override sealed IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new IntParameterDefinition(XParameterKey, 10);
                yield return new IntParameterDefinition(YParameterKey, 10);
            }
        }

        #endregion
    }
}
