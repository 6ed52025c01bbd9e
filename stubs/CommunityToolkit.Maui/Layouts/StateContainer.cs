// Stand-in for CommunityToolkit.Maui (not served here): state views; a layout shows the views of its current state instead of its own children.
using System.Collections.ObjectModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Layouts;

public static class StateContainer
{
    public static readonly BindableProperty CurrentStateProperty =
        BindableProperty.CreateAttached("CurrentState", typeof(string), typeof(StateContainer), null,
            propertyChanged: (b, o, n) => Apply(b));

    public static readonly BindableProperty StateViewsProperty =
        BindableProperty.CreateAttached("StateViews", typeof(IList<View>), typeof(StateContainer), null,
            defaultValueCreator: b =>
            {
                var views = new ObservableCollection<View>();
                views.CollectionChanged += (s, e) => Apply(b);
                return views;
            });

    static readonly BindableProperty OwnChildrenProperty =
        BindableProperty.CreateAttached("OwnChildren", typeof(List<IView>), typeof(StateContainer), null);

    public static string GetCurrentState(BindableObject b) => (string)b.GetValue(CurrentStateProperty);

    public static IList<View> GetStateViews(BindableObject b) => (IList<View>)b.GetValue(StateViewsProperty);

    static void Apply(BindableObject b)
    {
        if (b is not Layout layout)
            return;
        var state = GetCurrentState(layout);
        var shown = string.IsNullOrEmpty(state)
            ? new List<IView>()
            : GetStateViews(layout).Where(v => StateView.GetStateKey(v) == state).ToList<IView>();
        var own = (List<IView>)layout.GetValue(OwnChildrenProperty);
        if (shown.Count == 0)
        {
            if (own == null)
                return;
            layout.ClearValue(OwnChildrenProperty);
            Replace(layout, own);
        }
        else
        {
            if (own == null)
                layout.SetValue(OwnChildrenProperty, layout.Children.ToList());
            if (!layout.Children.SequenceEqual(shown))
                Replace(layout, shown);
        }
    }

    static void Replace(Layout layout, List<IView> views)
    {
        layout.Children.Clear();
        foreach (var v in views)
            layout.Children.Add(v);
    }
}

public static class StateView
{
    public static readonly BindableProperty StateKeyProperty =
        BindableProperty.CreateAttached("StateKey", typeof(string), typeof(StateView), null);

    public static string GetStateKey(BindableObject b) => (string)b.GetValue(StateKeyProperty);

    public static void SetStateKey(BindableObject b, string value) => b.SetValue(StateKeyProperty, value);
}
