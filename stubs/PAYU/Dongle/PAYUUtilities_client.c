/*
 * Stands in for PAYUUtilities_client.dll, the client library of the MARX PAYU dongle (a USB
 * security key). This plain stand-in finds no dongle: every lookup reports none, nothing can be
 * read from, generated on or applied to a key, and every call returns FALSE.
 * Built with gcc into a shared library under the DLL's name, which Mono's DllImport loads.
 */
#include <string.h>

#define MARX_ERR_NO_DONGLE (-1)		/* error number for "no key attached" */

int marxInfo(short *numberOfDongles, unsigned int *boxName)
{
	*numberOfDongles = 0;
	*boxName = 0;
	return 0;
}

int marxFindPAYUDongles(unsigned int *mmBoxName, unsigned int *gbisBoxName)
{
	*mmBoxName = 0;
	*gbisBoxName = 0;
	return 0;
}

int marxGetPAYUInfo(unsigned int appId, unsigned int boxName, unsigned int *minutesRemaining)
{
	*minutesRemaining = 0;
	return 0;
}

int marxGeneratePAYURecharge(unsigned int boxName, unsigned int appId, unsigned int minutesRemaining,
							 unsigned char *rechargeData, unsigned int *rechargeDataSize)
{
	*rechargeDataSize = 0;
	return 0;
}

int marxApplyPAYURecharge(unsigned int boxName, const unsigned char *rechargeData,
						  unsigned int rechargeDataSize, int *errornum)
{
	*errornum = MARX_ERR_NO_DONGLE;
	return 0;
}

int marxGetPAYUDongleInfo(unsigned int boxName, unsigned int appId, unsigned int *productId,
						  unsigned int *productModules, unsigned char *licenceId,
						  unsigned int *minutesRemaining)
{
	*productId = 0;
	*productModules = 0;
	memset(licenceId, 0, 10);	/* LICENSE_ID_SIZE */
	*minutesRemaining = 0;
	return 0;
}
