/*
 * Stand-in for Windows' audio compression manager (Msacm32.dll), through which NAudio's
 * WaveFormatConversionStream converts audio (the speech part resamples its WAV output with it).
 * There is no ACM here: this stand-in converts PCM to PCM (8 or 16 bits, any channel count and
 * sample rate, resampled by linear interpolation, keeping its place across buffers); any other
 * conversion is refused as not possible, as ACM does when no codec can do it.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_INVALPARAM 11
#define ACMERR_NOTPOSSIBLE 512
#define ACM_STREAMSIZEF_DESTINATION 1
#define ACMSTREAMHEADER_STATUSF_DONE 0x10000
#define ACMSTREAMHEADER_STATUSF_PREPARED 0x20000

#pragma pack(push, 2)
typedef struct {
    uint16_t wFormatTag;
    uint16_t nChannels;
    uint32_t nSamplesPerSec;
    uint32_t nAvgBytesPerSec;
    uint16_t nBlockAlign;
    uint16_t wBitsPerSample;
    uint16_t cbSize;
} WaveFormatEx;
#pragma pack(pop)

typedef struct {
    int32_t cbStruct;
    int32_t fdwStatus;
    void *dwUser;
    uint8_t *pbSrc;
    int32_t cbSrcLength;
    int32_t cbSrcLengthUsed;
    void *dwSrcUser;
    uint8_t *pbDst;
    int32_t cbDstLength;
    int32_t cbDstLengthUsed;
    void *dwDstUser;
} AcmStreamHeader;

typedef struct {
    WaveFormatEx source, dest;
    double position;      /* place in the source, in frames, from the start of the next buffer */
    double last[16];      /* the last frame of the previous buffer, per channel */
    int have_last;
} Stream;

static int is_pcm(const WaveFormatEx *f)
{
    return f->wFormatTag == 1 && (f->wBitsPerSample == 8 || f->wBitsPerSample == 16)
        && f->nChannels >= 1 && f->nChannels <= 16 && f->nSamplesPerSec > 0;
}

int acmStreamOpen(Stream **stream, void *driver, const WaveFormatEx *source, const WaveFormatEx *dest,
                  void *filter, void *callback, void *instance, int flags)
{
    Stream *s;
    if (!stream || !source || !dest)
        return MMSYSERR_INVALPARAM;
    if (!is_pcm(source) || !is_pcm(dest))
        return ACMERR_NOTPOSSIBLE;
    s = calloc(1, sizeof *s);
    s->source = *source;
    s->dest = *dest;
    *stream = s;
    return MMSYSERR_NOERROR;
}

int acmStreamClose(Stream *stream, int flags)
{
    if (!stream)
        return MMSYSERR_INVALHANDLE;
    free(stream);
    return MMSYSERR_NOERROR;
}

int acmStreamSize(Stream *stream, int input_bytes, int *output_bytes, int flags)
{
    const WaveFormatEx *from, *to;
    double frames;
    if (!stream || !output_bytes)
        return MMSYSERR_INVALPARAM;
    from = (flags & ACM_STREAMSIZEF_DESTINATION) ? &stream->dest : &stream->source;
    to = (flags & ACM_STREAMSIZEF_DESTINATION) ? &stream->source : &stream->dest;
    frames = (double)(input_bytes / from->nBlockAlign) * to->nSamplesPerSec / from->nSamplesPerSec;
    *output_bytes = ((int)frames + 2) * to->nBlockAlign;
    return MMSYSERR_NOERROR;
}

int acmStreamPrepareHeader(Stream *stream, AcmStreamHeader *header, int flags)
{
    if (!stream || !header)
        return MMSYSERR_INVALPARAM;
    header->fdwStatus |= ACMSTREAMHEADER_STATUSF_PREPARED;
    return MMSYSERR_NOERROR;
}

int acmStreamUnprepareHeader(Stream *stream, AcmStreamHeader *header, int flags)
{
    if (!stream || !header)
        return MMSYSERR_INVALPARAM;
    header->fdwStatus &= ~ACMSTREAMHEADER_STATUSF_PREPARED;
    return MMSYSERR_NOERROR;
}

static double read_sample(const WaveFormatEx *f, const uint8_t *frame, int channel)
{
    if (f->wBitsPerSample == 8)
        return (frame[channel] - 128) / 128.0;
    return (int16_t)(frame[channel * 2] | (frame[channel * 2 + 1] << 8)) / 32768.0;
}

static void write_sample(const WaveFormatEx *f, uint8_t *frame, int channel, double value)
{
    if (value > 1)
        value = 1;
    if (value < -1)
        value = -1;
    if (f->wBitsPerSample == 8) {
        frame[channel] = (uint8_t)(value * 127 + 128);
    } else {
        int16_t v = (int16_t)(value * 32767);
        frame[channel * 2] = (uint8_t)(v & 0xff);
        frame[channel * 2 + 1] = (uint8_t)((v >> 8) & 0xff);
    }
}

/* Sample of a source channel at a fractional frame; frame -1 is the previous buffer's last */
static double source_at(Stream *s, const uint8_t *src, int frames, double position, int channel)
{
    int i = (int)(position < 0 ? -1 : position);
    double f = position - i, a, b;
    int c = channel < s->source.nChannels ? channel : s->source.nChannels - 1;
    a = i < 0 ? s->last[c] : read_sample(&s->source, src + i * s->source.nBlockAlign, c);
    b = i + 1 < frames ? read_sample(&s->source, src + (i + 1) * s->source.nBlockAlign, c) : a;
    return a + (b - a) * f;
}

int acmStreamConvert(Stream *s, AcmStreamHeader *header, int flags)
{
    int frames, out = 0, max_out, c;
    double step;
    if (!s || !header)
        return MMSYSERR_INVALPARAM;
    frames = header->cbSrcLength / s->source.nBlockAlign;
    max_out = header->cbDstLength / s->dest.nBlockAlign;
    step = (double)s->source.nSamplesPerSec / s->dest.nSamplesPerSec;
    if (!s->have_last && s->position < 0)
        s->position = 0;
    /* Each output frame lies between two source frames of this buffer (or the last of the previous) */
    while (out < max_out && s->position <= frames - 1) {
        if (s->position < 0 && !s->have_last) {
            s->position += step;
            continue;
        }
        for (c = 0; c < s->dest.nChannels; c++) {
            double value;
            if (s->dest.nChannels == 1 && s->source.nChannels > 1) {
                int k;
                value = 0;
                for (k = 0; k < s->source.nChannels; k++)
                    value += source_at(s, header->pbSrc, frames, s->position, k);
                value /= s->source.nChannels;
            } else {
                value = source_at(s, header->pbSrc, frames, s->position, c);
            }
            write_sample(&s->dest, header->pbDst + out * s->dest.nBlockAlign, c, value);
        }
        out++;
        s->position += step;
    }
    if (frames > 0) {
        for (c = 0; c < s->source.nChannels && c < 16; c++)
            s->last[c] = read_sample(&s->source, header->pbSrc + (frames - 1) * s->source.nBlockAlign, c);
        s->have_last = 1;
        s->position -= frames;
    }
    header->cbSrcLengthUsed = frames * s->source.nBlockAlign;
    header->cbDstLengthUsed = out * s->dest.nBlockAlign;
    header->fdwStatus |= ACMSTREAMHEADER_STATUSF_DONE;
    return MMSYSERR_NOERROR;
}
