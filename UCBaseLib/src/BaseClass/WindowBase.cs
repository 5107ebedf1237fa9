/*
 * Empty internal class with no members, visible only within this assembly.
 */
using System.Windows;
using System.Windows.Controls;

 
namespace UCBaseLib.BaseClass
{
    class WindowBase
    {
    }
}
