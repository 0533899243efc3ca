/*
 * Stand-in for the board's native driver PCI3001.dll, so that the project runs without the board.
 * It is no driver: gcc builds it with -shared -fPIC -pthread into libPCI3001.so, which Mono loads
 * for DllImport("PCI3001.dll"). The board's inputs are read from the environment at each call:
 *   PCI3001_BOARDS          the board count (default 1)
 *   PCI3001_ANALOG_INPUTS   comma-separated levels of analog channels 0 to 15; a missing one reads 0
 *   PCI3001_DIGITAL_INPUTS  the 4-bit mask of digital inputs 0 to 3
 * Each opened board has a thread of its own that delivers its interrupts, and threads for a
 * running sequence and timer. Calls return 0 on success, or one of the negative codes below.
 */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define ERR_HANDLE -1   /* unknown handle */
#define ERR_INDEX -2    /* board index out of range */
#define ERR_CHANNEL -3  /* channel out of range for the input mode */
#define ERR_MODE -4     /* mode other than 1 or 2 */
#define ERR_COUNT -5    /* a count of 0 */

#define FIFO_SIZE 1024

typedef void (*routine_t)(void *handle, uint8_t overflow, uint8_t mask, void *args, uint32_t argsSize);

typedef struct event {
    struct event *next;
    routine_t routine;
    void *handle;
    uint8_t overflow, mask;
    uint32_t size;
    uint16_t args[];
} event_t;

typedef struct board {
    struct board *next;
    pthread_mutex_t lock;
    pthread_cond_t wake;
    routine_t routine;
    event_t *first, *last;
    int closing;
    pthread_t dispatcher;
    uint8_t mode, memory, outputs;
    int seq_run, seq_started;
    pthread_t seq_thread;
    uint32_t seq_count, seq_per_irq, seq_pause;
    uint8_t seq_n, seq_channels[255];
    uint16_t levels[16], fifo[FIFO_SIZE];
    unsigned fifo_head, fifo_count;
    int timer_run, timer_started;
    pthread_t timer_thread;
    uint8_t timer_irq;
    uint32_t reload, loaded, frozen;
    struct timespec loaded_at;
} board_t;

static pthread_mutex_t boards_lock = PTHREAD_MUTEX_INITIALIZER;
static board_t *boards;

static board_t *find(void *handle) {
    board_t *b;
    pthread_mutex_lock(&boards_lock);
    for (b = boards; b && b != handle; b = b->next);
    pthread_mutex_unlock(&boards_lock);
    return b;
}

static unsigned long env_number(const char *name, unsigned long fallback) {
    const char *s = getenv(name);
    return s && *s ? strtoul(s, NULL, 0) : fallback;
}

static void read_levels(uint16_t levels[16]) {
    const char *s = getenv("PCI3001_ANALOG_INPUTS");
    char *end;
    memset(levels, 0, 16 * sizeof(uint16_t));
    for (int i = 0; s && i < 16; i++) {
        levels[i] = (uint16_t)strtoul(s, &end, 10);
        s = strchr(end, ',');
        if (s) s++;
    }
}

static int check_channels(board_t *b, uint8_t count, const uint8_t *channels) {
    if (count == 0) return ERR_COUNT;
    for (int i = 0; i < count; i++) {
        if (channels[i] >= (b->mode == 2 ? 8 : 16)) return ERR_CHANNEL;
    }
    return 0;
}

static struct timespec add_us(struct timespec t, uint32_t us) {
    t.tv_sec += us / 1000000;
    t.tv_nsec += (long)(us % 1000000) * 1000;
    if (t.tv_nsec >= 1000000000) { t.tv_sec++; t.tv_nsec -= 1000000000; }
    return t;
}

/* Queues an interrupt for the board's dispatcher thread; the board's lock is held. */
static void post(board_t *b, uint8_t overflow, uint8_t mask, const uint16_t *args, uint32_t size) {
    event_t *e = malloc(sizeof(event_t) + size * sizeof(uint16_t));
    e->next = NULL;
    e->overflow = overflow;
    e->mask = mask;
    e->size = size;
    if (size) memcpy(e->args, args, size * sizeof(uint16_t));
    if (b->last) b->last->next = e; else b->first = e;
    b->last = e;
    pthread_cond_broadcast(&b->wake);
}

/* Calls the routine for one interrupt. A thread that has called into Mono keeps Mono from exiting
 * while it lives, so each call gets a thread that ends with it. */
static void *deliver(void *arg) {
    event_t *e = arg;
    e->routine(e->handle, e->overflow, e->mask, e->args, e->size);
    return NULL;
}

/* Delivers the queued interrupts in order, to the routine kept when each is delivered. */
static void *dispatch(void *arg) {
    board_t *b = arg;
    pthread_mutex_lock(&b->lock);
    for (;;) {
        while (!b->first && !b->closing) pthread_cond_wait(&b->wake, &b->lock);
        if (b->closing) break;
        event_t *e = b->first;
        b->first = e->next;
        if (!b->first) b->last = NULL;
        e->routine = b->routine;
        e->handle = b;
        pthread_mutex_unlock(&b->lock);
        pthread_t thread;
        if (e->routine && pthread_create(&thread, NULL, deliver, e) == 0) pthread_join(thread, NULL);
        free(e);
        pthread_mutex_lock(&b->lock);
    }
    pthread_mutex_unlock(&b->lock);
    return NULL;
}

static void *sequence(void *arg) {
    board_t *b = arg;
    uint16_t samples[255];
    uint32_t done = 0;
    pthread_mutex_lock(&b->lock);
    struct timespec next;
    clock_gettime(CLOCK_MONOTONIC, &next);
    while (b->seq_run && (b->seq_count == 0 || done < b->seq_count)) {
        next = add_us(next, b->seq_pause);
        while (b->seq_run && pthread_cond_timedwait(&b->wake, &b->lock, &next) != ETIMEDOUT);
        if (!b->seq_run) break;
        if (b->fifo_count + b->seq_n > FIFO_SIZE) {
            post(b, 1, 0x04, NULL, 0);
            break;
        }
        for (int i = 0; i < b->seq_n; i++) {
            samples[i] = b->levels[b->seq_channels[i]];
            b->fifo[(b->fifo_head + b->fifo_count++) % FIFO_SIZE] = samples[i];
        }
        if (++done % b->seq_per_irq == 0) post(b, 0, 0x01, samples, b->seq_n);
    }
    b->seq_run = 0;
    pthread_mutex_unlock(&b->lock);
    return NULL;
}

static void *timer(void *arg) {
    board_t *b = arg;
    pthread_mutex_lock(&b->lock);
    while (b->timer_run) {
        struct timespec end = add_us(b->loaded_at, b->loaded);
        if (pthread_cond_timedwait(&b->wake, &b->lock, &end) == ETIMEDOUT && b->timer_run) {
            if (b->timer_irq) post(b, 0, 0x10, NULL, 0);
            b->loaded_at = end;
            b->loaded = b->reload;
        }
    }
    pthread_mutex_unlock(&b->lock);
    return NULL;
}

/* Stops a thread of the board and waits for it; the board's lock is held. */
static void stop(board_t *b, int *run, int *started, pthread_t thread) {
    *run = 0;
    pthread_cond_broadcast(&b->wake);
    if (*started) {
        *started = 0;
        pthread_mutex_unlock(&b->lock);
        pthread_join(thread, NULL);
        pthread_mutex_lock(&b->lock);
    }
}

static uint32_t timer_count(board_t *b) {
    struct timespec now;
    if (!b->timer_run) return b->frozen;
    clock_gettime(CLOCK_MONOTONIC, &now);
    int64_t elapsed = (now.tv_sec - b->loaded_at.tv_sec) * 1000000LL + (now.tv_nsec - b->loaded_at.tv_nsec) / 1000;
    return elapsed < b->loaded ? b->loaded - (uint32_t)elapsed : 0;
}

#define BOARD(handle) board_t *b = find(handle); if (!b) return ERR_HANDLE; pthread_mutex_lock(&b->lock)
#define DONE(result) do { pthread_mutex_unlock(&b->lock); return result; } while (0)

short i_PCI3001_GetNumberOfBoards(uint8_t *boardNumber) {
    unsigned long count = env_number("PCI3001_BOARDS", 1);
    *boardNumber = count > 255 ? 255 : (uint8_t)count;
    return 0;
}

short i_PCI3001_OpenBoardViaIndex(uint8_t index, void **deviceHandle) {
    uint8_t count;
    i_PCI3001_GetNumberOfBoards(&count);
    if (index >= count) return ERR_INDEX;
    board_t *b = calloc(1, sizeof(board_t));
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&b->wake, &attr);
    pthread_condattr_destroy(&attr);
    pthread_mutex_init(&b->lock, NULL);
    b->mode = 1;
    pthread_create(&b->dispatcher, NULL, dispatch, b);
    pthread_mutex_lock(&boards_lock);
    b->next = boards;
    boards = b;
    pthread_mutex_unlock(&boards_lock);
    *deviceHandle = b;
    return 0;
}

short i_PCI3001_CloseBoard(void *deviceHandle) {
    board_t **p, *b;
    pthread_mutex_lock(&boards_lock);
    for (p = &boards; *p && *p != deviceHandle; p = &(*p)->next);
    b = *p;
    if (b) *p = b->next;
    pthread_mutex_unlock(&boards_lock);
    if (!b) return ERR_HANDLE;
    pthread_mutex_lock(&b->lock);
    stop(b, &b->seq_run, &b->seq_started, b->seq_thread);
    stop(b, &b->timer_run, &b->timer_started, b->timer_thread);
    b->closing = 1;
    pthread_cond_broadcast(&b->wake);
    pthread_mutex_unlock(&b->lock);
    pthread_join(b->dispatcher, NULL);
    while (b->first) {
        event_t *e = b->first;
        b->first = e->next;
        free(e);
    }
    pthread_cond_destroy(&b->wake);
    pthread_mutex_destroy(&b->lock);
    free(b);
    return 0;
}

short i_PCI3001_SetBoardIntRoutine(void *deviceHandle, routine_t interruptFunction) {
    BOARD(deviceHandle);
    b->routine = interruptFunction;
    DONE(0);
}

short i_PCI3001_ResetBoardIntRoutine(void *deviceHandle) {
    BOARD(deviceHandle);
    b->routine = NULL;
    DONE(0);
}

short i_PCI3001_SetAnalogInputMode(void *deviceHandle, uint8_t inputMode) {
    BOARD(deviceHandle);
    if (inputMode != 1 && inputMode != 2) DONE(ERR_MODE);
    b->mode = inputMode;
    DONE(0);
}

short i_PCI3001_GetAnalogInputMode(void *deviceHandle, uint8_t *inputMode) {
    BOARD(deviceHandle);
    *inputMode = b->mode;
    DONE(0);
}

short i_PCI3001_Read1AnalogInput(void *deviceHandle, uint8_t channel, uint8_t gain, uint8_t polarity,
                                 uint16_t convertingTime, uint8_t interruptFlag, uint16_t *channelValue) {
    uint16_t levels[16];
    BOARD(deviceHandle);
    int error = check_channels(b, 1, &channel);
    if (error) DONE(error);
    read_levels(levels);
    if (interruptFlag == 1) post(b, 0, 0x08, &levels[channel], 1);
    else *channelValue = levels[channel];
    DONE(0);
}

short i_PCI3001_ReadMoreAnalogInputs(void *deviceHandle, uint8_t channelCount, const uint8_t *channelArray,
                                     const uint8_t *gainArray, const uint8_t *polarityArray, uint16_t convertingTime,
                                     uint8_t interruptFlag, uint16_t *channelValues) {
    uint16_t levels[16], values[255];
    BOARD(deviceHandle);
    int error = check_channels(b, channelCount, channelArray);
    if (error) DONE(error);
    read_levels(levels);
    for (int i = 0; i < channelCount; i++) values[i] = levels[channelArray[i]];
    if (interruptFlag == 1) post(b, 0, 0x01, values, channelCount);
    else memcpy(channelValues, values, channelCount * sizeof(uint16_t));
    DONE(0);
}

short i_PCI3001_InitAndStartAnalogInputSequence(void *deviceHandle, uint32_t sequenceCount, uint32_t sequenceBeforeInterrupt,
                                                uint8_t channelCount, const uint8_t *channelArray, const uint8_t *gainArray,
                                                const uint8_t *polarityArray, int16_t convertingTime, uint8_t delayMode,
                                                uint32_t delayTime, uint8_t extTriggerMode) {
    BOARD(deviceHandle);
    int error = check_channels(b, channelCount, channelArray);
    if (!error && sequenceBeforeInterrupt == 0) error = ERR_COUNT;
    if (error) DONE(error);
    stop(b, &b->seq_run, &b->seq_started, b->seq_thread);
    read_levels(b->levels);
    memcpy(b->seq_channels, channelArray, channelCount);
    b->seq_n = channelCount;
    b->seq_count = sequenceCount;
    b->seq_per_irq = sequenceBeforeInterrupt;
    b->seq_pause = channelCount * (uint32_t)(uint16_t)convertingTime;
    b->fifo_head = b->fifo_count = 0;
    b->seq_run = b->seq_started = 1;
    pthread_create(&b->seq_thread, NULL, sequence, b);
    DONE(0);
}

short i_PCI3001_StopAnalogAcquisition(void *deviceHandle) {
    BOARD(deviceHandle);
    stop(b, &b->seq_run, &b->seq_started, b->seq_thread);
    DONE(0);
}

int32_t l_PCI3001_ReadSequenceData(void *deviceHandle, uint32_t size, uint16_t *data) {
    BOARD(deviceHandle);
    if (size == 0) DONE(ERR_COUNT);
    uint32_t n = size < b->fifo_count ? size : b->fifo_count;
    for (uint32_t i = 0; i < n; i++) data[i] = b->fifo[(b->fifo_head + i) % FIFO_SIZE];
    b->fifo_head = (b->fifo_head + n) % FIFO_SIZE;
    b->fifo_count -= n;
    DONE((int32_t)n);
}

short i_PCI3001_SetDigitalOutputMemoryOn(void *deviceHandle) {
    BOARD(deviceHandle);
    b->memory = 1;
    DONE(0);
}

short i_PCI3001_SetDigitalOutputMemoryOff(void *deviceHandle) {
    BOARD(deviceHandle);
    b->memory = 0;
    DONE(0);
}

short i_PCI3001_Read1DigitalInput(void *deviceHandle, uint8_t channel, uint8_t *value) {
    BOARD(deviceHandle);
    if (channel > 3) DONE(ERR_CHANNEL);
    *value = (env_number("PCI3001_DIGITAL_INPUTS", 0) >> channel) & 1;
    DONE(0);
}

short i_PCI3001_Read4DigitalInputs(void *deviceHandle, uint8_t *value) {
    BOARD(deviceHandle);
    *value = env_number("PCI3001_DIGITAL_INPUTS", 0) & 0x0F;
    DONE(0);
}

static short set_outputs(void *deviceHandle, uint8_t mask, int on) {
    BOARD(deviceHandle);
    if (mask > 0x0F) DONE(ERR_CHANNEL);
    b->outputs = !on ? b->outputs & ~mask : b->memory ? b->outputs | mask : mask;
    DONE(0);
}

short i_PCI3001_Set1DigitalOutputOn(void *deviceHandle, uint8_t channel) {
    return set_outputs(deviceHandle, channel > 3 ? 0xFF : 1 << channel, 1);
}

short i_PCI3001_Set1DigitalOutputOff(void *deviceHandle, uint8_t channel) {
    return set_outputs(deviceHandle, channel > 3 ? 0xFF : 1 << channel, 0);
}

short i_PCI3001_Set4DigitalOutputsOn(void *deviceHandle, uint8_t mask) {
    return set_outputs(deviceHandle, mask, 1);
}

short i_PCI3001_Set4DigitalOutputsOff(void *deviceHandle, uint8_t mask) {
    return set_outputs(deviceHandle, mask, 0);
}

short i_PCI3001_Get1DigitalOutputStatus(void *deviceHandle, uint8_t channel, uint8_t *outputStatus) {
    BOARD(deviceHandle);
    if (channel > 3) DONE(ERR_CHANNEL);
    *outputStatus = (b->outputs >> channel) & 1;
    DONE(0);
}

short i_PCI3001_Get4DigitalOutputsStatus(void *deviceHandle, uint8_t *outputsStatus) {
    BOARD(deviceHandle);
    *outputsStatus = b->outputs;
    DONE(0);
}

short i_PCI3001_InitAndStartTimer(void *deviceHandle, uint32_t delayValue, uint8_t interruptFlag) {
    BOARD(deviceHandle);
    if (delayValue == 0) DONE(ERR_COUNT);
    stop(b, &b->timer_run, &b->timer_started, b->timer_thread);
    b->reload = b->loaded = delayValue;
    b->timer_irq = interruptFlag == 1;
    clock_gettime(CLOCK_MONOTONIC, &b->loaded_at);
    b->timer_run = b->timer_started = 1;
    pthread_create(&b->timer_thread, NULL, timer, b);
    DONE(0);
}

short i_PCI3001_StopTimer(void *deviceHandle) {
    BOARD(deviceHandle);
    b->frozen = timer_count(b);
    stop(b, &b->timer_run, &b->timer_started, b->timer_thread);
    DONE(0);
}

short i_PCI3001_ReadTimerValue(void *deviceHandle, uint32_t *readValue) {
    BOARD(deviceHandle);
    *readValue = timer_count(b);
    DONE(0);
}

short i_PCI3001_WriteTimerValue(void *deviceHandle, uint32_t writeValue) {
    BOARD(deviceHandle);
    if (writeValue == 0) DONE(ERR_COUNT);
    b->reload = writeValue;
    if (!b->timer_run) b->frozen = writeValue;
    DONE(0);
}
