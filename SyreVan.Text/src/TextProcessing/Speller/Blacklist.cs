/*
 * Keeps a per-language set of words in an archive entry, one word per line in UTF-8. The set is
 * loaded in the constructor, and Add and Remove write the whole set back only when they change it;
 * an empty set deletes the entry instead of writing an empty file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SyreVan.IO;

namespace SyreVan.Text.TextProcessing.Speller;

public class Blacklist
{
    private readonly IArchiveFolder _folder;

    private readonly HashSet<string> _words;

    private readonly string _fileName;

    public Blacklist(string languageCode, IArchiveFolder folder, string fileName)
    {
        _folder = folder;
        // The comparer is built with whitespace and case ignoring set, so lines differing only in
        // those collapse into one entry and Contains matches them alike.
        _words = new HashSet<string>(new LocaleStringComparer(new CultureInfo(languageCode), ignoreWhiteSpace: true, ignoreCase: true));
        _fileName = fileName;
        IArchiveEntry entry = _folder.GetEntry(_fileName);
        if (entry != null)
        {
            using StreamReader streamReader = new StreamReader(entry.Read(), Encoding.UTF8);
            while (!streamReader.EndOfStream)
            {
                _words.Add(streamReader.ReadLine());
            }
        }
    }

    private void Save()
    {
        if (_words.Count == 0)
        {
            IArchiveEntry entry = _folder.GetEntry(_fileName);
            entry?.Delete();
        }
        else
        {
            using MemoryStream data = new MemoryStream(Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, from w in _words
                                                                                                              orderby w
                                                                                                              select w)));
            // Words are sorted with the default string order, not the set's comparer, so the file
            // order does not depend on insertion order.
            _folder.WriteEntry(data, _fileName);
        }
    }

    public bool Contains(string word)
    {
        return _words.Contains(word);
    }

    public void Add(string word)
    {
        if (!Contains(word))
        {
            _words.Add(word);
            Save();
        }
    }

    public void Remove(string word)
    {
        if (Contains(word))
        {
            _words.Remove(word);
            Save();
        }
    }
}
