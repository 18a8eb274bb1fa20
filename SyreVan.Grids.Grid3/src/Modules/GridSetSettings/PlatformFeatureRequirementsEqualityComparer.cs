/*
 * Decides whether two feature requirement expressions are equivalent. Each expression is an AND
 * over groups, and each group is an OR over features. Equals first requires both expressions to
 * use the same set of features. It then gives each feature one bit and evaluates both expressions
 * under every on/off combination of those features, failing at the first disagreement. GetHashCode
 * XORs the distinct features, so expressions that pass the feature-set check hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
    internal class PlatformFeatureRequirementsEqualityComparer : IEqualityComparer<IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>>>
    {
        public bool Equals(IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>> expressionA, IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>> expressionB)
        {
            HashSet<PlatformFeature> featuresA = GetPlatformFeatures(expressionA);
            HashSet<PlatformFeature> featuresB = GetPlatformFeatures(expressionB);
            // This makes logically equal expressions with different features unequal: for example,
            // {{A}} differs from {{A},{A,B}}, even though A AND (A OR B) equals A.
            if (!featuresA.SetEquals(featuresB)) return false;
            // With zero or one shared feature, the expressions are treated as equal without being
            // evaluated.
            if (featuresA.Count <= 1) return true;
            // 31 features fill bits 0 to 30 of an int without reaching the sign bit. Every
            // combination is tried, so the work doubles with each added feature.
            if (featuresA.Count > 31) throw new Exception("Too many features!");

            Dictionary<PlatformFeature, int> platformFeatureToBitMask = MapPlatformFeaturesToBitMask(featuresA);
            int[][] bitMaskExpressionA = FeatureExpressionToBitMaskExpression(expressionA, platformFeatureToBitMask);
            int[][] bitMaskExpressionB = FeatureExpressionToBitMaskExpression(expressionB, platformFeatureToBitMask);
            // Example: with 3 features, i runs from 0 to 7, and bit n of i says whether the
            // feature mapped to 1 << n is available.
            long permutations = 1L << featuresA.Count;
            for (long i = 0; i < permutations; i++)
            {
                bool evaluationA = EvaluateExpression(bitMaskExpressionA, (int)i);
                bool evaluationB = EvaluateExpression(bitMaskExpressionB, (int)i);
                if (evaluationA != evaluationB) return false;
            }
            return true;
        }

        public int GetHashCode(IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>> expression)
        {
            return GetPlatformFeatures(expression).Aggregate(0, (h, f) => h ^ f.GetHashCode());
        }

        private static int HashPlatformFeatureCollection(IReadOnlyCollection<PlatformFeature> platformFeatures)
        {
            // XOR makes the hash independent of order, and a feature listed twice cancels itself
            // out.
            return platformFeatures.Aggregate(0, (h, f) => h ^ f.GetHashCode());
        }

        private static HashSet<PlatformFeature> GetPlatformFeatures(IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>> expression)
        {
            HashSet<PlatformFeature> set = new HashSet<PlatformFeature>();
            foreach (PlatformFeature feature in expression.SelectMany(r => r)) set.Add(feature);
            return set;
        }

        private static Dictionary<PlatformFeature, int> MapPlatformFeaturesToBitMask(HashSet<PlatformFeature> features)
        {
            Dictionary<PlatformFeature, int> mapping = new Dictionary<PlatformFeature, int>();
            // Bits are handed out in set enumeration order: the first feature gets 1, the second
            // 2, the third 4.
            foreach (PlatformFeature feature in features) mapping.Add(feature, 1 << mapping.Count);
            return mapping;
        }

        private static int[][] FeatureExpressionToBitMaskExpression(IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>> expression, Dictionary<PlatformFeature, int> platformFeatureToBitMask)
        {
            return expression.Select(r => r.Select(f => platformFeatureToBitMask[f]).ToArray()).ToArray();
        }

        private static bool EvaluateExpression(int[][] expression, int features)
        {
            // A group holds when any of its masks is present in features, and the expression holds
            // when every group does. So an empty expression is true and an empty group is false.
            return expression.All(r => r.Any(i => (features & i) != 0));
        }

        public static bool EvaluateExpression(IReadOnlyCollection<IReadOnlyCollection<PlatformFeature>> expression, Func<PlatformFeature, bool> featureAvailable)
        {
            // This applies the same AND-of-ORs rule to real availability given by a callback, with
            // no bit masks.
            return expression.All(r => r.Any(f => featureAvailable(f)));
        }
    }
}
