using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Predictor;

namespace SyreVan.Text.Phrases
{
    /// <summary>
    /// This class calcualtes the probability for searchterms based on specified predictor
    /// 
    /// The idea is to first determine the probability for each separate word, and then adjust the probavbilities
    /// so they are spread out between 0 and 1 (0 being word with lowest probability, 1 being word with highest probability)
    /// </summary>
    internal static class SearchTermProbabilityCalculator
    {
        public class SearchTerm
        {
            public string Text { get; set; }
            public double Probability { get; set; }
            public bool UsePartialWordMatch { get; set; }
        }

        public static IEnumerable<SearchTerm> GetProbabilities(IPredictor predictor, TextContext searchText)
        {
            var searchTerms = new List<SearchTerm>();

            AddTerms(searchTerms, predictor, searchText.PreviousWords, false);
            AddTerms(searchTerms, predictor, searchText.CurrentWord, true);
            AddTerms(searchTerms, predictor, searchText.FollowingWords, false);

            if (searchTerms.Count() > 1)
            {
                //we need to spread the probabilities
                var minProbability = searchTerms.Min(s => s.Probability);
                var maxProbability = searchTerms.Max(s => s.Probability) - minProbability;
                foreach (var searchTerm in searchTerms)
                {
                    if (maxProbability == 0) searchTerm.Probability = 1;
                    else searchTerm.Probability = (searchTerm.Probability - minProbability) / maxProbability;
                }
            }
            return searchTerms;
        }

        private static void AddTerms(List<SearchTerm> searchTerms, IPredictor predictor, string text, bool usePartialWordMatch)
        {
            searchTerms.AddRange(predictor.GetWordProbabilities(Phrase.GetWords(text.ToLowerInvariant()))
                .Select(term => new SearchTerm { Text = term.Text, Probability = InverseProbability(term.Probability), UsePartialWordMatch = usePartialWordMatch })
            );
        }

        private static double InverseProbability(double p)
        {
            return (p != 0.0 ? 1.0 / p : 1.0);
        }
    }
}
