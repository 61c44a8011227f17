/* Stands in for the Windows Mobile device's coredll.dll, of which FacebookIM calls only ShowWindow.
 * The device's window manager is not rebuilt: the call succeeds and changes nothing. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    (void)hWnd;
    (void)nCmdShow;
    return 1;
}
