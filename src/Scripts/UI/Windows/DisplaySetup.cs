/// <summary>
/// Holds three display flags: immediate display, dynamic blur and blur with a custom image.
/// </summary>
public struct DisplaySetup
{
    public bool MustDisplayimmediately;
    public bool MustBlurDynamically;
    public bool MustBlurWithCustomImage;

    /// <summary>
    /// DisplaySetup is a struct, so calling Set on a copy leaves the original value unchanged.
    /// </summary>
    public void Set(bool mustDisplayimmediately, bool mustBlurDynamically, bool mustBlurWithCustomImage)
    {
        MustDisplayimmediately = mustDisplayimmediately;
        MustBlurDynamically = mustBlurDynamically;
        MustBlurWithCustomImage = mustBlurWithCustomImage;
    }
}
