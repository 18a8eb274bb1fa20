using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>The hide tokens of all auto monitors; disposing it shows them again.</summary>
    public class HideAllAutoMonitorsList : List<IDisposable>, IDisposable
    {
        public HideAllAutoMonitorsList(IEnumerable<IDisposable> tokens) : base(tokens.ToList())
        {
        }

        public void Dispose()
        {
            foreach (var token in this)
            {
                token.Dispose();
            }
            Clear();
        }
    }
}
