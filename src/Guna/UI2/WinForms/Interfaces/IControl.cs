namespace Guna.UI2.WinForms.Interfaces
{
    /// <summary>
    /// What the library's own controls share: whether they sit in a designer.
    /// </summary>
    internal interface IControl
    {
        bool IsDesignMode { get; }
    }
}
