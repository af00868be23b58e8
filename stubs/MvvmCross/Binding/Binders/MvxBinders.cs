// Stands in for MvvmCross's binding library (not served here). A caller imports this namespace but
// uses nothing from it; this empty class only lets that import resolve.
namespace MvvmCross.Binding.Binders
{
    public static class MvxBinders
    {
    }
}
