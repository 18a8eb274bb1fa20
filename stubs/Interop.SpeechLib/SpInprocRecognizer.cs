/*
 * Stand-in for the operating system's speech recogniser (SAPI 5 in-process recognition), as its automation
 * interface is reached through the type library's interop assembly (namespace SpeechLib). There is no
 * acoustic engine here: the recogniser hears words, not sound. Its one audio input, the default one, is the
 * Microphone below: words said into it reach every recogniser listening to it, which matches them against
 * the active rules of its contexts' grammars (the words of their committed word transitions, ignoring case
 * and spacing) and raises Recognition with the phrase the rule holds; where no rule holds them and dictation
 * is active, the words are recognised as dictated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SpeechLib
{
    [Flags]
    public enum SpeechRecoEvents
    {
        SRERecognition = 16,
    }

    [Flags]
    public enum SpeechRuleAttributes
    {
        SRATopLevel = 1,
        SRADynamic = 32,
    }

    public enum SpeechRuleState
    {
        SGDSInactive = 0,
        SGDSActive = 1,
    }

    public enum SpeechGrammarWordType
    {
        SGLexical = 1,
    }

    public enum SpeechRecognitionType
    {
        SRTStandard = 0,
    }

    public delegate void _ISpeechRecoContextEvents_RecognitionEventHandler(int StreamNumber, object StreamPosition, SpeechRecognitionType RecognitionType, ISpeechRecoResult Result);

    public partial class SpObjectToken
    {
        public SpObjectToken() : this(null, null, new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// Any id is taken, and the category and create arguments are ignored, unlike SAPI, which
        /// fails for a token that does not exist unless asked to create it.
        /// </summary>
        public void SetId(string Id, string CategoryID = "", bool CreateIfNotExist = false)
        {
            this.Id = Id;
        }
    }

    /// <summary>A category of the speech tokens: the recognisers, and the audio inputs with their default.</summary>
    public class SpObjectTokenCategory
    {
        internal const string Recognizers = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\Recognizers";
        internal const string AudioInputs = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Speech\AudioInput";

        private class Tokens : List<SpObjectToken>, ISpeechObjectTokens
        {
            public SpObjectToken Item(int Index) => this[Index];
        }

        public string Id { get; private set; }

        public void SetId(string Id, bool CreateIfNotExist = false)
        {
            if (Id != Recognizers && Id != AudioInputs)
                throw new COMException("SPERR_NOT_FOUND: no such token category", unchecked((int)0x8004503A));
            this.Id = Id;
        }

        /// <summary>The id of the category's default token.</summary>
        public string Default => Id == AudioInputs ? Microphone.TokenId : SpInprocRecognizer.TokenId;

        /// <summary>
        /// The attribute arguments are ignored and only the category's default token is listed,
        /// whereas SAPI lists every token of the category that holds the required attributes.
        /// </summary>
        public ISpeechObjectTokens EnumerateTokens(string RequiredAttributes = "", string OptionalAttributes = "")
        {
            var token = new SpObjectToken();
            token.SetId(Default);
            return new Tokens { token };
        }
    }

    /// <summary>The default audio input: what is said into it is heard by the recognisers listening to it.</summary>
    public static class Microphone
    {
        internal const string TokenId = SpObjectTokenCategory.AudioInputs + @"\TokenEnums\Microphone";

        public static void Say(string words)
        {
            foreach (var recognizer in SpInprocRecognizer.Listening())
                recognizer.Hear(words);
        }
    }

    public class SpInprocRecognizer
    {
        internal const string TokenId = SpObjectTokenCategory.Recognizers + @"\Tokens\Words";

        private static readonly List<SpInprocRecognizer> _recognizers = new List<SpInprocRecognizer>();
        private readonly List<SpInProcRecoContext> _contexts = new List<SpInProcRecoContext>();
        private int _streamNumber;

        public SpInprocRecognizer()
        {
            lock (_recognizers)
                _recognizers.Add(this);
        }

        public SpObjectToken Recognizer { get; set; }

        public SpObjectToken AudioInput { get; set; }

        public SpInProcRecoContext CreateRecoContext()
        {
            var context = new SpInProcRecoContext(this);
            lock (_contexts)
                _contexts.Add(context);
            return context;
        }

        internal static SpInprocRecognizer[] Listening()
        {
            lock (_recognizers)
                return _recognizers.Where(r => r.AudioInput?.Id == Microphone.TokenId).ToArray();
        }

        internal void Hear(string words)
        {
            SpInProcRecoContext[] contexts;
            lock (_contexts)
                contexts = _contexts.ToArray();
            var streamNumber = ++_streamNumber;
            foreach (var context in contexts)
                context.Hear(streamNumber, words);
        }
    }

    public class SpInProcRecoContext
    {
        private readonly List<Grammar> _grammars = new List<Grammar>();

        internal SpInProcRecoContext(SpInprocRecognizer recognizer)
        {
            Recognizer = recognizer;
        }

        public SpInprocRecognizer Recognizer { get; }

        public SpeechRecoEvents EventInterests { get; set; }

        public event _ISpeechRecoContextEvents_RecognitionEventHandler Recognition;

        public ISpeechRecoGrammar CreateGrammar(object GrammarId)
        {
            var grammar = new Grammar();
            lock (_grammars)
                _grammars.Add(grammar);
            return grammar;
        }

        internal void Hear(int streamNumber, string words)
        {
            if ((EventInterests & SpeechRecoEvents.SRERecognition) == 0)
                return;
            Grammar[] grammars;
            lock (_grammars)
                grammars = _grammars.ToArray();
            var phrase = grammars.Select(g => g.Match(words)).FirstOrDefault(p => p != null)
                ?? (grammars.Any(g => g.IsDictationActive) ? words.Trim() : null);
            if (phrase != null)
                Recognition?.Invoke(streamNumber, 0m, SpeechRecognitionType.SRTStandard, new RecoResult(phrase));
        }

        private class Grammar : ISpeechRecoGrammar, ISpeechGrammarRules
        {
            private readonly List<Rule> _rules = new List<Rule>();

            public ISpeechGrammarRules Rules => this;

            public bool IsDictationActive { get; private set; }

            /// <summary>
            /// The attributes and rule id are ignored, so a rule need not be SRATopLevel to be
            /// activated, unlike SAPI, where CmdSetRuleState acts on top-level rules only.
            /// </summary>
            public ISpeechGrammarRule Add(string RuleName, SpeechRuleAttributes Attributes, int RuleId = 0)
            {
                var rule = new Rule(RuleName);
                lock (_rules)
                    _rules.Add(rule);
                return rule;
            }

            public void Commit()
            {
                lock (_rules)
                    _rules.ForEach(r => r.Commit());
            }

            public void CmdSetRuleState(string Name, SpeechRuleState State)
            {
                lock (_rules)
                    _rules.Where(r => r.Name == Name).ToList().ForEach(r => r.IsActive = State == SpeechRuleState.SGDSActive);
            }

            public void DictationSetState(SpeechRuleState State)
            {
                IsDictationActive = State == SpeechRuleState.SGDSActive;
            }

            internal string Match(string words)
            {
                lock (_rules)
                    return _rules.Where(r => r.IsActive).Select(r => r.Match(words)).FirstOrDefault(p => p != null);
            }
        }

        private class Rule : ISpeechGrammarRule, ISpeechGrammarRuleState
        {
            private readonly List<string> _phrases = new List<string>();
            private string[] _committed = new string[0];

            public Rule(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public bool IsActive { get; set; }

            public ISpeechGrammarRuleState InitialState => this;

            public void Clear() => _phrases.Clear();

            /// <summary>
            /// The destination state, word type, property and weight are ignored: each call adds a
            /// whole phrase that ends the rule, so the chained word transitions and semantic
            /// properties of a SAPI grammar are not built.
            /// </summary>
            public void AddWordTransition(ISpeechGrammarRuleState DestState, string Words, string Separators, SpeechGrammarWordType Type,
                string PropertyName, int PropertyId, ref object PropertyValue, float Weight)
            {
                _phrases.Add(string.Join(" ", Words.Split((Separators ?? " ").ToCharArray(), StringSplitOptions.RemoveEmptyEntries)));
            }

            public void Commit() => _committed = _phrases.ToArray();

            public string Match(string words)
            {
                var heard = string.Join(" ", words.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                return _committed.FirstOrDefault(p => string.Equals(p, heard, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        private class RecoResult : ISpeechRecoResult, ISpeechPhraseInfo
        {
            private readonly string _text;

            public RecoResult(string text)
            {
                _text = text;
            }

            public ISpeechPhraseInfo PhraseInfo => this;

            public string GetText(int StartElement = 0, int Elements = -1, bool UseReplacements = true)
            {
                var words = _text.Split(' ').Skip(StartElement);
                return string.Join(" ", Elements < 0 ? words : words.Take(Elements));
            }
        }
    }

    public interface ISpeechRecoGrammar
    {
        ISpeechGrammarRules Rules { get; }
        void CmdSetRuleState(string Name, SpeechRuleState State);
        void DictationSetState(SpeechRuleState State);
    }

    public interface ISpeechGrammarRules
    {
        ISpeechGrammarRule Add(string RuleName, SpeechRuleAttributes Attributes, int RuleId = 0);
        void Commit();
    }

    public interface ISpeechGrammarRule
    {
        ISpeechGrammarRuleState InitialState { get; }
        void Clear();
    }

    public interface ISpeechGrammarRuleState
    {
        void AddWordTransition(ISpeechGrammarRuleState DestState, string Words, string Separators, SpeechGrammarWordType Type,
            string PropertyName, int PropertyId, ref object PropertyValue, float Weight);
    }

    public interface ISpeechRecoResult
    {
        ISpeechPhraseInfo PhraseInfo { get; }
    }

    public interface ISpeechPhraseInfo
    {
        string GetText(int StartElement = 0, int Elements = -1, bool UseReplacements = true);
    }
}
