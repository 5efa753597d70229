// Stand-in for NGUI's UIDrawCall: the batches NGUI renders; with nothing rendered there is nothing to clear.
public class UIDrawCall
{
	public static void ClearAll() { }
}
