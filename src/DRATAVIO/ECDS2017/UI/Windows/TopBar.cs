/*
 * Empty MonoBehaviour for the top bar; it adds no behaviour of its own.
 */
using GameLibrary.Core.UI.Config;
using GameLibrary.Core.UI.Windows;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class TopBar : MonoBehaviour
    {
        
    }
}
