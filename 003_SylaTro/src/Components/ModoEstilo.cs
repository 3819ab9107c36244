/*
 * Two style modes, keyboard or touch, with default values 0 and 1.
 */
using System.Windows.Forms;

namespace SylaTro.Components
{
    public enum ModoEstilo
    {
        Teclado,
        Toque
    }
}
