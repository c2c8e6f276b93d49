/// <summary>
/// A scroll-bar binder: disposing it unbinds the bar from its control.
/// </summary>
internal interface IScrollHelper {
    void Dispose();
}
