namespace EvneTec
{
	//Speak Text
	public interface ITextToSpeech
	{
		/// <summary>
		/// Returns void, so callers get no signal when speech finishes.
		/// </summary>
		void Speak(string text);
	}
}
