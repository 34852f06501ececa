namespace Belrador.Common.Collections.OptionModels
{
    /// <summary>
    /// A drop-down option: the text shown and the value behind it.
    /// </summary>
    public abstract class OptionModelBase<T>
    {
        /// <summary>
        /// DisplayName stays null and Value stays default(T) until they are set.
        /// </summary>
        public OptionModelBase() { }

        public OptionModelBase(string displayName, T value)
        {
            DisplayName = displayName;
            Value = value;
        }

        public string DisplayName { get; set; }

        public T Value { get; set; }
    }
}
