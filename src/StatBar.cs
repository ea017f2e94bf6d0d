/*
 * An Image subclass that UIController fills to show progress.
 */
using UnityEngine.UI;

public class StatBar : Image
{
}
