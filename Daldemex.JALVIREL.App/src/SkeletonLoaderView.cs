/*
 * Bindable properties drive one BoxView, created in a field initialiser and set as Content in the
 * constructor; change callbacks copy each new value to the box.
 */
namespace Daldemex.JALVIREL.App;

/// <summary>
/// Placeholder row shown while a list loads: a rounded box in StartColor, visible while IsLoading.
/// </summary>
public class SkeletonLoaderView : ContentView
{
    /// <summary>
    /// Change callbacks do not run for default values, so the box's own starting values (gray,
    /// hidden) are set to match the defaults of StartColor and IsLoading.
    /// </summary>
    public static readonly BindableProperty StartColorProperty = BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(SkeletonLoaderView), Colors.Gray,
        propertyChanged: (b, o, n) => ((SkeletonLoaderView)b)._box.Color = (Color)n);

    public static readonly BindableProperty EndColorProperty = BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(SkeletonLoaderView), Colors.LightGray);

    public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(SkeletonLoaderView), false,
        propertyChanged: (b, o, n) => ((SkeletonLoaderView)b)._box.IsVisible = (bool)n);

    private readonly BoxView _box = new BoxView { CornerRadius = 10, Color = Colors.Gray, IsVisible = false };

    public SkeletonLoaderView()
    {
        Content = _box;
    }

    public Color StartColor
    {
        get => (Color)GetValue(StartColorProperty);
        set => SetValue(StartColorProperty, value);
    }

    public Color EndColor
    {
        get => (Color)GetValue(EndColorProperty);
        set => SetValue(EndColorProperty, value);
    }

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }
}
