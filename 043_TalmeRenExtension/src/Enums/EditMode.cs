namespace TalmeRen.Extension.Enums
{
    /// <summary>
    /// Mode an element is created in; Default is used when none is given.
    /// </summary>
    public enum EditMode
    {
        Default = 0,
        Preview = 1,
        // Names other parts use for the members above.
        Read = Preview,
    }
}
