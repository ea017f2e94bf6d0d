/*
 * Inspector attribute that carries a background style for a field: a category, a palette color,
 * and the sizes and color of a line. Only the category is set by the constructor; the other fields
 * keep their defaults unless given as named arguments where the attribute is used. Nothing here
 * draws; the values are only carried.
 */
using UnityEngine;




public class ColorBackground : PropertyAttribute
{
    //=============================================================================	
    // Enums
    //=============================================================================
    public enum ColorType
    {
        None, 
        DebugOnly, 
        ModelDependent,
		GUI,
		Susla
	}


	//=============================================================================	
	// Enums
	//=============================================================================
	public enum MaterialColor
    {
        /// <summary>
        /// None comes first, so it is the default value of materialColor.
        /// </summary>
        None, 
        RED, 
        PINK, 
        PURPLE,
        DEEP_PURPLE,
        INDIGO,
        BLUE,
        LIGHT_BLUE,
        CYAN,
        TEAL,
        GREEN,
        LIGHT_GREEN,
        LIME,
        YELLOW,
        AMBER,
        ORANGE,
        DEEP_ORANGE,
        BROWN,
        GREY, 
        BLUE_GREY, 
    }

    //=============================================================================	
    // Public Members
    //=============================================================================
    public MaterialColor materialColor;
    /// <summary>
    /// The only value set by the constructor.
    /// </summary>
    public ColorType type;
    public float      spaceHeight;
    public float      lineHeight;
    public float      lineWidth;
    /// <summary>
    /// Red unless another color is given where the attribute is used.
    /// </summary>
    public Color      lineColor = Color.red;

    //=============================================================================	
    // Constructor
    //=============================================================================
    public ColorBackground( ColorBackground.ColorType _type )
    {
        type = _type;
    }
}
