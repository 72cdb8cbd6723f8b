/* Stand-in for the Windows DLL ole32.dll (COM), which Mono does not have: CoInitialize and CoUninitialize, which
   Player.Init/Term and EVTARELPlayer.Init/Term call. Nothing here uses COM, so CoInitialize reports S_OK and
   CoUninitialize does nothing. Built into libole32.so by NativeStubs.targets. */

int CoInitialize(void *reserved)
{
	(void)reserved;
	return 0; /* S_OK */
}

void CoUninitialize(void)
{
}
