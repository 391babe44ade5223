// Stand-in for the Vectrosity line-drawing library's namespace: CascadingSpinService names it and uses
// nothing in it.
namespace Vectrosity
{
}
