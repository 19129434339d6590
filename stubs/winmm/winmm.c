/* Stand-in for PlaySound in WinMM.dll, which Mono doesn't have and no sound device backs here
   (see the README). It plays nothing: for a file name it reads the WAV header and prints the name,
   the rate and the length in samples to stderr; for no name (SND_PURGE) it prints that sound
   stopped. It returns whether it found the file. */
#include <stdio.h>
#include <string.h>

static unsigned int le32(const unsigned char *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24;
}

int PlaySound(const char *name, int module, int flags)
{
    char path[4096];
    unsigned char head[12], chunk[8], fmt[16] = {0};
    unsigned int rate = 0, align = 1, size;
    FILE *f;
    char *c;

    if (name == NULL) {
        fprintf(stderr, "PlaySound: sound stopped\n");
        return 1;
    }
    /* The program builds its paths with backslashes. */
    snprintf(path, sizeof path, "%s", name);
    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    f = fopen(path, "rb");
    if (f == NULL || fread(head, 1, 12, f) != 12 || memcmp(head, "RIFF", 4) || memcmp(head + 8, "WAVE", 4)) {
        fprintf(stderr, "PlaySound: can't open %s\n", path);
        if (f)
            fclose(f);
        return 0;
    }
    while (fread(chunk, 1, 8, f) == 8) {
        size = le32(chunk + 4);
        if (!memcmp(chunk, "data", 4)) {
            fprintf(stderr, "PlaySound: %s, %u Hz, %u samples\n", path, rate, size / (align ? align : 1));
            fclose(f);
            return 1;
        }
        if (!memcmp(chunk, "fmt ", 4) && size >= 16 && fread(fmt, 1, 16, f) == 16) {
            rate = le32(fmt + 4);
            align = fmt[12] | fmt[13] << 8;
            size -= 16;
        }
        fseek(f, size + (size & 1), SEEK_CUR);
    }
    fprintf(stderr, "PlaySound: %s has no sound data\n", path);
    fclose(f);
    return 0;
}
