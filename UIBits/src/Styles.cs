namespace UIBits
{
    /// <summary>
    /// An enumeration for user interface styles.
    /// </summary>
    public enum Styles {
        /// <summary>
        /// The classic style.
        /// </summary>
        Classic,
        /// <summary>
        /// The solid style.
        /// </summary>
        Solid
    }
}
