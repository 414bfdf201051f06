// Stand-in for NGUI's UILabel (Tasharen NGUI 3.x): keeps the text.
public class UILabel : UIWidget
{
	public string text = "";
}
