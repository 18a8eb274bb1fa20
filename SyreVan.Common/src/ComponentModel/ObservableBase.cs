/*
 * Raises PropertyChanged for a property and then, recursively, for each property whose
 * DependsOnAttribute names it. The source-to-dependents map is built once per runtime type by
 * reflection and cached statically for all instances. A set of the names raised so far makes each
 * name fire at most once per change.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SyreVan.ComponentModel
{
    /// <summary>
    /// Raises property changes by name or by expression; a property marked
    /// <see cref="DependsOnAttribute"/> is raised too whenever a property it depends on changes.
    /// </summary>
    public abstract class ObservableBase : DisposableBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Keyed by runtime type; each entry maps a source property name to the names of its
        /// dependents.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<string, string[]>> Dependents =
            new ConcurrentDictionary<Type, Dictionary<string, string[]>>();

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            NotifyOfPropertyChange(propertyName, new HashSet<string>());
        }

        public void NotifyOfPropertyChange<T>(Expression<Func<T>> property)
        {
            NotifyOfPropertyChange(GetPropertyName(property));
        }

        public void NotifyOfAllPropertiesChanged()
        {
            // Dependents are not walked here, since an empty name already means all properties.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        private void NotifyOfPropertyChange(string propertyName, HashSet<string> raised)
        {
            // A name that was already raised ends the walk, which also stops cycles such as A
            // depending on B and B on A.
            if (!raised.Add(propertyName ?? string.Empty))
            {
                return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // E.g. with Total depending on Price and Tax depending on Total, changing Price raises
            // Price, then Total, then Tax.
            if (propertyName != null && GetDependents(GetType()).TryGetValue(propertyName, out var dependents))
            {
                foreach (var dependent in dependents)
                {
                    NotifyOfPropertyChange(dependent, raised);
                }
            }
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }

        private static Dictionary<string, string[]> GetDependents(Type type)
        {
            // Includes non-public and static properties; Distinct keeps one copy of a dependent
            // listed twice for the same source.
            return Dependents.GetOrAdd(type, t => t
                .GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .SelectMany(p => p.GetCustomAttributes<DependsOnAttribute>(true).SelectMany(a => a.PropertyNames).Select(source => (source, dependent: p.Name)))
                .GroupBy(d => d.source)
                .ToDictionary(g => g.Key, g => g.Select(d => d.dependent).Distinct().ToArray()));
        }
    }
}
