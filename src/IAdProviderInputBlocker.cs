/*
 * Show and Hide return IEnumerator, so callers can step through them as coroutines.
 */
using System.Collections;

interface IAdProviderInputBlocker
{
	IEnumerator Show();
	IEnumerator Hide();
}
