namespace LANNOLOR.Amelia.Flooding.Interface.Services
{
    /// <summary>
    /// Gives other modules the flooding editors by name.
    /// </summary>
    public interface IFloodingEditorAccessor
    {
        object GetViewFromName(string viewName);
    }
}
