/* Stand-in for the Windows Kernel32.dll calls that the library makes: the performance counter
   (Timer) from a monotonic clock, and SetEnvironmentVariable on the process environment. */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	*count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
	return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
	*frequency = 1000000000;
	return 1;
}

int SetEnvironmentVariable(const char *name, const char *value)
{
	return (value ? setenv(name, value, 1) : unsetenv(name)) == 0;
}
