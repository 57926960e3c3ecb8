/*
 * A popup type in the Ixrera namespace with nothing beyond DGPopup's behavior.
 */
namespace Ixrera {
    public class SupporterPanel : DGPopup {
    }
}
