/*
 * Declares one callback for types that react to being selected.
 */
namespace BRIRILIO.Controls
{
    public interface IOnSelected
    {
        void OnSelected();
    }
}
