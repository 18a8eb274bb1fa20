namespace SyreVan.ComponentModel
{
    /// <summary>A value with the name it is shown under (a combo box or gallery item).</summary>
    public class NameValueViewModel<T> : ViewModelBase
    {
        public NameValueViewModel()
        {
        }

        public NameValueViewModel(T value, string name)
        {
            Value = value;
            Name = name;
        }

        public T Value { get; }

        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
