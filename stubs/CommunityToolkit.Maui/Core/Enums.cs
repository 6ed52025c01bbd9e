// Stand-in for CommunityToolkit.Maui (not served here): option enums.
namespace CommunityToolkit.Maui.Core;

public enum ToastDuration { Short }

public enum StatusBarStyle { Default, LightContent }
