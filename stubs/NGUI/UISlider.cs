// Stand-in for NGUI's UISlider: a progress bar the player sets (value 0..1, onChange).
public class UISlider : UIProgressBar
{
}
