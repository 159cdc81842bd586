/* Stand-in for the iOS app binary's "__Internal" functions (promo plugin and screen metrics) as a Linux shared library. */
#include <stdio.h>

static void say(const char *msg) { printf("native: %s\n", msg); fflush(stdout); }

void _initPromoWithDebug(int flag) { printf("native: _initPromoWithDebug(%s)\n", flag ? "true" : "false"); fflush(stdout); }
void _presentPromoImageVideo(void) { say("_presentPromoImageVideo()"); }
void _showWindowVideoViewWithOrigin_X(int x, int y, int width, int height, float angle)
{
    printf("native: _showWindowVideoViewWithOrigin_X(%d, %d, %d, %d, %.2f)\n", x, y, width, height, angle);
    fflush(stdout);
}
void _removeWindowVideo(void) { say("_removeWindowVideo()"); }
void _openAppUrl(void) { say("_openAppUrl()"); }
void _iconTitleShowReport(void) { say("_iconTitleShowReport()"); }
float GetScreenPointsWidth(void) { return 375.0f; }
float GetScreenPointsHeight(void) { return 667.0f; }
float GetDeviceScaleFactor(void) { return 2.0f; }
