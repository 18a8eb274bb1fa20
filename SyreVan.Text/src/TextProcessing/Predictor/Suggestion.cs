/*
 * Pairs a suggestion's text, fixed once built, with a probability that callers may reassign.
 */
namespace SyreVan.Text.TextProcessing.Predictor;

public class Suggestion
{
    public string Text { get; private set; }

    public double Probability { get; set; }

    public Suggestion(string text, double probability)
    {
        Text = text;
        Probability = probability;
    }
}
