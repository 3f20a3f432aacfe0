namespace ElvaLin
{
    /// <summary>
    /// Turns a text size into the platform's units for the charts; the phone's platform project
    /// implements it and hands it over through DependencyService.
    /// </summary>
    public interface INativeFont
    {
        float GetNativeSize(float size);
    }
}
