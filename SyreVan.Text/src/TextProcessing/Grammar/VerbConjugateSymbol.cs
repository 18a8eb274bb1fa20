/*
 * Holds one conjugated word form together with the symbol shown for it and whether a symbol is
 * shown at all. The second constructor asks the Verb for the form and picks the symbol: the form's
 * own symbol reference wins, then the suggestion reference; in each, null means not set and an
 * empty string means show no symbol.
 */
using System;
using System.Xml.Serialization;
using SyreVan.Symbols;

namespace SyreVan.Text.TextProcessing.Grammar;

public class VerbConjugateSymbol : IEquatable<VerbConjugateSymbol>
{
    public string Conjugate { get; }

    public bool UseSymbol { get; }

    public SyreVan.Symbols.ISymbol Symbol { get; }

    public VerbState Form { get; private set; }

    public VerbConjugateSymbol(string conjugate, VerbState form, bool useSymbol, ISymbol symbol = null)
    {
        Form = form;
        Conjugate = conjugate;
        UseSymbol = useSymbol;
        Symbol = symbol;
    }

    public VerbConjugateSymbol(Verb verb, VerbState form, VerbConfig config, string suggestionSymbolReference = null)
    {
        Form = form;
        Conjugate = verb.GetForm(form, config, out string symbolReference);
        // No reference on the form: a null suggestion keeps UseSymbol true with no symbol, an
        // empty one turns symbols off, and anything else becomes a library symbol.
        if (symbolReference == null)
        {
            if (suggestionSymbolReference == null)
            {
                Symbol = null;
                UseSymbol = true;
            }
            else if (suggestionSymbolReference == string.Empty)
            {
                Symbol = null;
                UseSymbol = false;
            }
            else
            {
                Symbol = new LibrarySymbol(suggestionSymbolReference);
                UseSymbol = true;
            }

            return;
        }

        if (symbolReference == string.Empty)
        {
            Symbol = null;
            UseSymbol = false;
            return;
        }

        Symbol = new LibrarySymbol(symbolReference);
        UseSymbol = true;
    }

    public bool Equals(VerbConjugateSymbol other)
    {
        // Form is not compared. Two null symbols match and one null does not; otherwise
        // ContentEquals decides.
        if (!(Conjugate == other.Conjugate) || UseSymbol != other.UseSymbol || ((Symbol != null || other.Symbol != null) && (Symbol == null || other.Symbol == null || !Symbol.ContentEquals(other.Symbol))))
        {
            return false;
        }

        return true;
    }

    public override bool Equals(object obj)
    {
        return obj is VerbConjugateSymbol other && Equals(other);
    }

    public override string ToString()
    {
        return Conjugate + Symbol?.ToString() + UseSymbol.ToString();
    }

    public override int GetHashCode()
    {
        return ToString().GetHashCode();
    }
}
