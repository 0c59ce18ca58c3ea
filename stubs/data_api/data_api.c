/*
 * Stand-in for the usage data collection library data_api.dll: the entry points the uninstaller
 * calls. Each call appends one tab-separated line to data_api.log in the folder given to data_init,
 * so a run can be read back. Strings arrive as UTF-8. Built as a shared object named data_api.dll.
 */
#include <pthread.h>
#include <stdio.h>
#include <sys/stat.h>

enum { SUCCESS = 0, REINIT = 101, DIR_ERR = 102, NEED_INIT = 105 };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char log_path[4096];

#define S(text) ((text) ? (text) : "")

static int append(const char *line)
{
    pthread_mutex_lock(&lock);
    FILE *log = log_path[0] ? fopen(log_path, "a") : NULL;
    if (log) {
        fprintf(log, "%s\n", line);
        fclose(log);
    }
    pthread_mutex_unlock(&lock);
    return log ? SUCCESS : NEED_INIT;
}

int data_init(const char *dir, const char *brand)
{
    struct stat st;
    char line[512];
    if (!dir || stat(dir, &st) != 0 || !S_ISDIR(st.st_mode))
        return DIR_ERR;
    pthread_mutex_lock(&lock);
    int again = log_path[0] != 0;
    snprintf(log_path, sizeof log_path, "%s/data_api.log", dir);
    pthread_mutex_unlock(&lock);
    snprintf(line, sizeof line, "init\t%s", S(brand));
    append(line);
    return again ? REINIT : SUCCESS;
}

int data_base_info(const char *trackid, int pid, const char *pver, int tzone, const char *ip, const char *lang,
                   const char *os_name, const char *os_ver, int os_bit, const char *os_lang, int install_time,
                   const char *psource, const char *uid)
{
    char line[2048];
    snprintf(line, sizeof line, "base_info\t%s\t%d\t%s\t%d\t%s\t%s\t%s\t%s\t%d\t%s\t%d\t%s\t%s", S(trackid), pid, S(pver),
             tzone, S(ip), S(lang), S(os_name), S(os_ver), os_bit, S(os_lang), install_time, S(psource), S(uid));
    return append(line);
}

int data_base_ext(const char *key, const char *val)
{
    char line[2048];
    snprintf(line, sizeof line, "base_ext\t%s\t%s", S(key), S(val));
    return append(line);
}

void data_event(const char *type, const char *action, const char *label, int value)
{
    char line[4096];
    snprintf(line, sizeof line, "event\t%s\t%s\t%s\t%d", S(type), S(action), S(label), value);
    append(line);
}

void data_stop(void)
{
    append("stop");
    pthread_mutex_lock(&lock);
    log_path[0] = 0;
    pthread_mutex_unlock(&lock);
}
