/* Stand-in for the Windows user32.dll entry point that CommentControl calls when a comment's text
 * box takes focus (HideCaret). Mono's text boxes draw their own caret, so there is none to hide
 * here; it only answers success, so the focus no longer ends the program. start.sh builds it into
 * libuser32.so beside YouTubeViewer.exe, where Mono looks for "user32.dll". */
int HideCaret(void *hwnd)
{
	return 1;
}
