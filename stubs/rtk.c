/* A stand-in for the native library "rtk" that src/Native.cs imports. It is not the receiver:
   it hands each command on to the console of the program rtkrcv (Debian's package rtklib), run on
   a pseudo-terminal, and copies the console's replies to standard output. */
#define _GNU_SOURCE
#include <poll.h>
#include <pty.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

typedef struct { int fd; pid_t pid; } console_t;

static console_t console = { -1, 0 };

/* Copies what the console prints, up to its next prompt or its end, to standard output, less the
   echo of the line sent (skip) and the prompt. With interrupt, a display still running after a
   second is stopped with ctrl-C, and then the prompt that ends the reply is the one after the ^C
   echo. */
static void reply(console_t *c, int skip, int interrupt)
{
    char *buf = NULL, *start;
    size_t len = 0, cap = 0, stopped = 0;
    struct timespec t0, t;
    clock_gettime(CLOCK_MONOTONIC, &t0);
    for (;;) {
        struct pollfd p = { c->fd, POLLIN, 0 };
        clock_gettime(CLOCK_MONOTONIC, &t);
        int wait = 1000 - (int)((t.tv_sec - t0.tv_sec) * 1000 + (t.tv_nsec - t0.tv_nsec) / 1000000);
        if (interrupt && !stopped && (wait <= 0 || poll(&p, 1, wait) == 0)) {
            write(c->fd, "\3", 1);
            stopped = len + 1;
            continue;
        }
        if (len + 4096 > cap) buf = realloc(buf, cap = 2 * cap + 4096);
        ssize_t n = read(c->fd, buf + len, 4096);
        if (n <= 0) break;
        len += n;
        if (len >= 7 && !memcmp(buf + len - 7, "(y/n): ", 7)) write(c->fd, "y\r", 2); /* overwrite? */
        if (len >= 8 && !memcmp(buf + len - 8, "rtkrcv> ", 8)
            && (!stopped || memmem(buf + stopped - 1, len - stopped + 1, "^C", 2))) {
            len -= 8;
            break;
        }
    }
    start = skip ? memchr(buf, '\n', len) : NULL;
    start = start ? start + 1 : buf;
    write(1, start, buf + len - start);
    free(buf);
}

/* Starts the console on a pseudo-terminal, unless one is running, and returns its handle. */
console_t *getvt(void)
{
    if (console.fd < 0) {
        console.pid = forkpty(&console.fd, NULL, NULL, NULL);
        if (console.pid == 0) {
            execlp("rtkrcv", "rtkrcv", (char *)NULL);
            _exit(127);
        }
        reply(&console, 0, 0);
    }
    return &console;
}

/* Sends word and args[1..narg-1] as one console line and copies the reply. */
static void command(const char *word, char **args, int narg, console_t **vt)
{
    int fd = (*vt)->fd;
    write(fd, word, strlen(word));
    for (int i = 1; i < narg; i++) {
        write(fd, " ", 1);
        write(fd, args[i], strlen(args[i]));
    }
    write(fd, "\r", 1);
    reply(*vt, 1, 1);
}

#define CMD(name) void cmd_##name(char **args, int narg, console_t **vt) { command(#name, args, narg, vt); }
CMD(start) CMD(stop) CMD(restart) CMD(solution) CMD(status) CMD(satellite) CMD(observ)
CMD(navidata) CMD(stream) CMD(error) CMD(option) CMD(set) CMD(load) CMD(save) CMD(log) CMD(help)

/* Shuts the console's program down and waits for it to end; getvt then starts a new one. */
void cmd_shut(void)
{
    write(console.fd, "shutdown\r", 9);
    reply(&console, 1, 0);
    waitpid(console.pid, NULL, 0);
    close(console.fd);
    console.fd = -1;
}

/* Runs rtkrcv with argv (argv[0] its name) on this process's standard streams; returns its exit
   status, or 128 plus the signal that ended it. */
int rcv_main(int argc, char **argv)
{
    char **v = calloc(argc + 1, sizeof *v);
    int status;
    memcpy(v, argv, argc * sizeof *v);
    pid_t pid = fork();
    if (pid == 0) {
        execvp("rtkrcv", v);
        _exit(127);
    }
    free(v);
    waitpid(pid, &status, 0);
    return WIFEXITED(status) ? WEXITSTATUS(status) : 128 + WTERMSIG(status);
}
