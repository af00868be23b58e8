/*
 * Read-only pair of a tab's title and icon, both set once by the constructor.
 */
namespace SyvaTro.DrivingRangeApp.Models.Home;
public class TabInfo
{
    public string Title { get; }
    public string Icon { get; }
    
    public TabInfo(string title, string icon)
    {
        Title = title;
        Icon = icon;
    }
}
