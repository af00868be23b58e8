namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    /// <summary>
    /// A view model whose view shows its children as pager tabs.
    /// </summary>
    public interface IBaseViewPagerViewModel
    {
        BaseViewPagerChildViewModel[] ChildViewModels { get; }
    }
}
