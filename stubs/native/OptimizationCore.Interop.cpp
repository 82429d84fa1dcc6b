// Stand-in for the native optimization engine OptimizationCore.Interop, which cannot be had.
// Written from the managed wrapper in ManagedOptimizationCore (the *MethodsImplementation bindings and the
// callbacks of CallbackDelegates.cs): licensing (which always refuses), the native objects behind
// InputData, ChangeObject, Solution, SolvingUnit and Optimizer, and a single-threaded local search.
// The command-line front end is in CommandLineOptimizer.cpp.
#include "OptimizationCore.Interop.h"
#include <algorithm>
#include <chrono>
#include <cstring>
#include <ctime>
#include <dirent.h>
#include <fstream>
#include <random>
#include <thread>
#include <unistd.h>

// ---------------------------------------------------------------- strings
// Lone surrogates are kept as 3-byte sequences, so UTF-16 -> UTF-8 -> UTF-16 is lossless.
std::string toUtf8(const std::u16string& s) {
    std::string r;
    for (size_t i = 0; i < s.size(); i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < s.size() && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) r += char(c);
        else if (c < 0x800) { r += char(0xC0 | c >> 6); r += char(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { r += char(0xE0 | c >> 12); r += char(0x80 | (c >> 6 & 0x3F)); r += char(0x80 | (c & 0x3F)); }
        else { r += char(0xF0 | c >> 18); r += char(0x80 | (c >> 12 & 0x3F)); r += char(0x80 | (c >> 6 & 0x3F)); r += char(0x80 | (c & 0x3F)); }
    }
    return r;
}
std::string toUtf8(const char16_t* s) { return s ? toUtf8(std::u16string(s)) : std::string(); }

std::u16string toUtf16(const std::string& s) {
    std::u16string r;
    for (size_t i = 0; i < s.size();) {
        unsigned char b = s[i];
        int n = b < 0x80 ? 0 : b >= 0xF8 ? -1 : b >= 0xF0 ? 3 : b >= 0xE0 ? 2 : b >= 0xC0 ? 1 : -1;
        for (int k = 1; k <= n && n > 0; k++)
            if (i + k >= s.size() || (s[i + k] & 0xC0) != 0x80) n = -1;
        if (n < 0) { r += u'\uFFFD'; i++; continue; }
        uint32_t c = n ? b & (0x3F >> n) : b;
        for (int k = 1; k <= n; k++) c = c << 6 | (s[i + k] & 0x3F);
        i += n + 1;
        if (c >= 0x10000) { r += char16_t(0xD800 + ((c - 0x10000) >> 10)); r += char16_t(0xDC00 + ((c - 0x10000) & 0x3FF)); }
        else r += char16_t(c);
    }
    return r;
}

// ---------------------------------------------------------------- licensing
// No licence can be had for this stand-in: loading or setting one always fails, no feature or
// custom flag is licensed and there is no expiration date.
enum { NoLicense = 0, LicenseValid, LicenseExpired, LicenseInvalid };
static std::atomic<int32_t> licenseStatus{NoLicense};
static std::mutex globalLock;
static std::string buildVariant, corePath;

EXPORT int32_t OptimizationCore_GetLicenseStatus() { return licenseStatus; }
EXPORT int32_t OptimizationCore_LoadProductionLicense(const char16_t*, const char16_t*, const char16_t*, BOOL32) {
    return licenseStatus = LicenseInvalid;
}
EXPORT int32_t OptimizationCore_SetProductionLicense(const char16_t*, const uint8_t*, int32_t, const char16_t*, BOOL32) {
    return licenseStatus = LicenseInvalid;
}
// FeatureStatus: UnknownFeature (-1) for values outside the enums, otherwise UnlicensedFeature (0).
EXPORT int32_t OptimizationCore_GetDeveloperFeatureStatus(int32_t f) { return f >= 2 && f <= 4 ? 0 : -1; }
EXPORT int32_t OptimizationCore_GetProductionFeatureStatus(int32_t f) { return f >= 0 && f <= 7 ? 0 : -1; }
EXPORT int32_t OptimizationCore_GetMaxNrLicensedThreads() { return 0; }
EXPORT BOOL8 OptimizationCore_GetExpirationDate(int32_t* y, int32_t* m, int32_t* d) {
    if (y) *y = 0;
    if (m) *m = 0;
    if (d) *d = 0;
    return 0;
}
EXPORT BOOL8 OptimizationCore_GetCustomLicenseFlag(int32_t) { return 0; }
EXPORT const char* OptimizationCore_GetCustomLicenseParameter(const char16_t*) { return nullptr; }

static std::string firstLine(const std::string& path) {
    std::ifstream f(path);
    std::string s;
    std::getline(f, s);
    return s;
}

// The id of this machine: a hash of its machine id, or else of its host name and the MAC
// addresses of its network interfaces. Empty when none of these can be read.
EXPORT const char* OptimizationCore_GetHardwareId() {
    static const std::string id = [] {
        std::string src = firstLine("/etc/machine-id");
        if (src.empty()) src = firstLine("/var/lib/dbus/machine-id");
        if (src.empty()) {
            char host[256] = {0};
            gethostname(host, sizeof host - 1);
            std::vector<std::string> macs;
            if (DIR* d = opendir("/sys/class/net")) {
                while (dirent* e = readdir(d)) {
                    std::string mac = firstLine(std::string("/sys/class/net/") + e->d_name + "/address");
                    if (!mac.empty() && mac != "00:00:00:00:00:00") macs.push_back(mac);
                }
                closedir(d);
            }
            std::sort(macs.begin(), macs.end());
            src = host;
            for (auto& m : macs) src += "|" + m;
        }
        if (src.empty()) return std::string();
        uint64_t h = 14695981039346656037ull; // FNV-1a
        for (unsigned char c : src) h = (h ^ c) * 1099511628211ull;
        char buf[24];
        snprintf(buf, sizeof buf, "%04X-%04X-%04X-%04X", unsigned(h >> 48), unsigned(h >> 32 & 0xFFFF),
                 unsigned(h >> 16 & 0xFFFF), unsigned(h & 0xFFFF));
        return std::string(buf);
    }();
    return id.c_str();
}

// The engine is built into this library, so there is no separate core to locate or unload.
EXPORT void OptimizationCore_SetOptimizationCorePath(const char16_t* path) {
    std::lock_guard<std::mutex> l(globalLock);
    corePath = toUtf8(path);
}
EXPORT void OptimizationCore_UnloadOptimizationCore() {}
EXPORT void OptimizationCore_SetBuildVariant(const char16_t* variant) {
    std::lock_guard<std::mutex> l(globalLock);
    buildVariant = toUtf8(variant);
}
EXPORT const char* OptimizationCore_GetBuildVariant() { return buildVariant.c_str(); }
// The caller passes its process id ^ 0x44; only a matching call selects the variant.
EXPORT void InitDemoVersion(const char16_t* variant, int32_t code) {
    if (code == (getpid() ^ 0x44)) OptimizationCore_SetBuildVariant(variant);
}

// ---------------------------------------------------------------- objects
template <class T> static void destroyObject(T* p) {
    if (p->destroy) p->destroy();
    delete p;
}
static void retain(Solution* s) { if (s) s->refs++; }
static void release(Solution* s) { if (s && --s->refs <= 0) destroyObject(s); }
static void assign(Solution*& slot, Solution* s) { retain(s); release(slot); slot = s; }

#define CALLBACK_SETTER(Type, name, field, cbType) \
    EXPORT void Type##_Set##name##Callback(void* p, cbType cb) { static_cast<Type*>(p)->field = cb; }

EXPORT void* InputData_Create(intptr_t h) { InputData* d = new InputData; d->gch = h; return d; }
CALLBACK_SETTER(InputData, Destroy, destroy, cb_Void)
CALLBACK_SETTER(InputData, HandleChangeInternal, handleChange, cb_ChangeObject)
CALLBACK_SETTER(InputData, GetSerializedBytes, serialize, cb_Serialize)

EXPORT void* ChangeObject_Create(intptr_t h) { ChangeObject* c = new ChangeObject; c->gch = h; return c; }
CALLBACK_SETTER(ChangeObject, Destroy, destroy, cb_Void)
CALLBACK_SETTER(ChangeObject, MergeInternal, merge, cb_ChangeObject)

EXPORT void* Solution_Create(intptr_t h) { Solution* s = new Solution; s->gch = h; return s; }
EXPORT BOOL8 Solution_IsIllegal(void* p) { return static_cast<Solution*>(p)->illegal; }
EXPORT void Solution_MarkIllegal(void* p) { static_cast<Solution*>(p)->illegal = true; }
CALLBACK_SETTER(Solution, Destroy, destroy, cb_Void)
CALLBACK_SETTER(Solution, GetValue, getValue, cb_RetDouble)
CALLBACK_SETTER(Solution, GetValueObjective, getValueObjective, cb_GetValueObjective)
CALLBACK_SETTER(Solution, GetInvalidity, getInvalidity, cb_RetDouble)
CALLBACK_SETTER(Solution, ComputeHashValue, hash, cb_RetUInt)
CALLBACK_SETTER(Solution, CopyInternal, copy, cb_CopySolution)
CALLBACK_SETTER(Solution, EqualsInternal, equals, cb_EqualsSolution)
CALLBACK_SETTER(Solution, HandleChangeInternal, handleChange, cb_ChangeObject)
CALLBACK_SETTER(Solution, ToString, toString, cb_ToString)
CALLBACK_SETTER(Solution, GetSerializedBytes, serialize, cb_Serialize)
CALLBACK_SETTER(Solution, FreeMemory, freeMemory, cb_FreeMemory)

std::string solutionText(Solution* s) {
    if (!s || !s->toString) return std::string();
    char16_t* text = nullptr;
    int32_t n = s->toString(&text);
    std::string r = text ? toUtf8(std::u16string(text, n > 0 ? n : 0)) : std::string();
    if (text && s->freeMemory) s->freeMemory(text);
    return r;
}

EXPORT void* SolvingUnit_Create(intptr_t h, const char16_t* name, int32_t parType) {
    SolvingUnit* u = new SolvingUnit;
    u->gch = h;
    u->name = toUtf8(name);
    u->parType = parType;
    return u;
}
CALLBACK_SETTER(SolvingUnit, Destroy, destroy, cb_Void)
CALLBACK_SETTER(SolvingUnit, IsDeterministic, isDeterministic, cb_RetBool)
CALLBACK_SETTER(SolvingUnit, IsDeterministicallyRejecting, isDeterministicallyRejecting, cb_RetBool)
CALLBACK_SETTER(SolvingUnit, Stop, stop, cb_Void)
CALLBACK_SETTER(SolvingUnit, CopyInternal, copy, cb_CopySolvingUnit)
CALLBACK_SETTER(SolvingUnit, WorkInternal, work, cb_SolvingUnitWork)
CALLBACK_SETTER(SolvingUnit, HandleChangeInternal, handleChange, cb_ChangeObject)
EXPORT void SolvingUnit_Inactivate(void* p) { static_cast<SolvingUnit*>(p)->active = false; }
EXPORT void SolvingUnit_IncNrExceptions(void* p) { static_cast<SolvingUnit*>(p)->nrExceptions++; }
EXPORT int32_t SolvingUnit_GetParallelizationType(void* p) { return static_cast<SolvingUnit*>(p)->parType; }

// Success per effort: improvements and new best solutions per millisecond spent in Work, or per
// call when scores do not use the runtime (or the run must be deterministic).
static bool scoresUseRuntime(const Optimizer* o) { return o && o->UseRuntimeForScores && !o->DeterministicMode; }
static double unitScore(const SolvingUnit* u) {
    double effort = scoresUseRuntime(u->owner) ? u->runtime * 1000.0 : double(u->nrCalls);
    return (1.0 + u->nrImprovements + u->nrBestFound) / (1.0 + effort);
}
static double unitsRuntime(const Optimizer* o) {
    double t = 0;
    if (o) for (SolvingUnit* u : o->units) t += u->runtime;
    return t;
}

#define UNIT_STAT(T, name, expr) \
    EXPORT T SolvingUnit_Get##name(void* p) { const SolvingUnit* u = static_cast<SolvingUnit*>(p); return expr; }
UNIT_STAT(double, AvgRuntime, u->nrCalls ? u->runtime / u->nrCalls : 0)
UNIT_STAT(double, RuntimePercentage, unitsRuntime(u->owner) > 0 ? 100.0 * u->runtime / unitsRuntime(u->owner) : 0)
UNIT_STAT(double, Score, unitScore(u))
UNIT_STAT(int64_t, NrCallsTotal, u->nrCalls)
UNIT_STAT(int64_t, NrImprovements, u->nrImprovements)
UNIT_STAT(int64_t, NrEquality, u->nrEquality)
UNIT_STAT(int64_t, NrDeteriorations, u->nrDeteriorations)
UNIT_STAT(int64_t, NrValidToInvalid, u->nrValidToInvalid)
UNIT_STAT(int64_t, NrInvalidToValid, u->nrInvalidToValid)
UNIT_STAT(double, SumImprovement, u->sumImprovement)
UNIT_STAT(double, SumDeterioration, u->sumDeterioration)
UNIT_STAT(int64_t, NrBestFound, u->nrBestFound)
UNIT_STAT(int64_t, NrWorstFound, u->nrWorstFound)
UNIT_STAT(int64_t, NrRejections, u->nrRejections)
UNIT_STAT(int64_t, NrExisting, u->nrExisting)
UNIT_STAT(int64_t, NrTooBad, u->nrTooBad)
UNIT_STAT(int64_t, NrIllegal, u->nrIllegal)
UNIT_STAT(int64_t, NrExceptions, u->nrExceptions)

// ---------------------------------------------------------------- optimizer settings
#define O(p) static_cast<Optimizer*>(p)
#define GET(T, name) EXPORT T Optimizer_Get##name(void* p) { return O(p)->name; }
#define GET_S(name) EXPORT const char* Optimizer_Get##name(void* p) { return O(p)->name.c_str(); }
#define SET_VOID(T, name) EXPORT void Optimizer_Set##name(void* p, T v) { O(p)->name = static_cast<decltype(Optimizer::name)>(v); }
// SET_OK answers whether the value was accepted; SET_CHG answers false also when the value was
// already set (as Optimizer.cs documents for these setters).
#define SET_OK(T, name, ok) EXPORT BOOL32 Optimizer_Set##name(void* p, T v) { \
    Optimizer* o = O(p); (void)o; \
    return (ok) && (o->name = static_cast<decltype(Optimizer::name)>(v), true); }
#define SET_CHG(T, name, ok) EXPORT BOOL32 Optimizer_Set##name(void* p, T v) { \
    Optimizer* o = O(p); auto val = static_cast<decltype(Optimizer::name)>(v); \
    return (ok) && o->name != val && (o->name = val, true); }
#define SET_S(name) EXPORT BOOL32 Optimizer_Set##name(void* p, const char16_t* v) { O(p)->name = toUtf8(v); return 1; }

GET(int32_t, ValueTailingOffTerminationSteps) SET_CHG(int32_t, ValueTailingOffTerminationSteps, v > 0)
GET(double, ValueTrendTailingOffTerminationFactor) SET_OK(double, ValueTrendTailingOffTerminationFactor, true)
GET(int32_t, ValueTrendTailingOffTerminationNrDerivations) SET_CHG(int32_t, ValueTrendTailingOffTerminationNrDerivations, v > 0)
GET(int32_t, ValueTailingOffTerminationDivisionType) SET_CHG(int32_t, ValueTailingOffTerminationDivisionType, v >= 1 && v <= 3)
GET(int32_t, ValueTailingOffTerminationReference) SET_CHG(int32_t, ValueTailingOffTerminationReference, v == 0 || v == 1)
GET(int32_t, SolutionExchangeMode) SET_CHG(int32_t, SolutionExchangeMode, v >= 0 && v <= 3)
GET(int32_t, SolutionExchangeInterval) SET_CHG(int32_t, SolutionExchangeInterval, v > 0)
GET(int32_t, SolutionDistributionInterval) SET_OK(int32_t, SolutionDistributionInterval, v > 0)
GET(int32_t, FirstSolutionDistributionInterval) SET_OK(int32_t, FirstSolutionDistributionInterval, v > 0)
GET(int32_t, DataCompressionThreshold) SET_OK(int32_t, DataCompressionThreshold, v >= 0)
GET(int64_t, NrMaxSolvingUnitCalls) SET_VOID(int64_t, NrMaxSolvingUnitCalls)
GET(int64_t, MinNrSolvingUnitCalls) SET_OK(int64_t, MinNrSolvingUnitCalls, v >= 0)
GET(int32_t, IntermediateSolutionInterval) SET_VOID(int32_t, IntermediateSolutionInterval)
GET(BOOL8, IgnoreSolvingUnitExceptions) SET_VOID(BOOL32, IgnoreSolvingUnitExceptions)
GET(int32_t, NrObjectives)
GET(int32_t, Runtime) SET_VOID(int32_t, Runtime)
GET(int32_t, PoolSize) SET_OK(int32_t, PoolSize, v >= 1 && v <= o->MaxPoolSize)
GET(int32_t, MaxPoolSize) SET_OK(int32_t, MaxPoolSize, v >= o->PoolSize)
GET(int32_t, NrParallelOptimizers)
GET(int32_t, NrParallelSolvingUnits) SET_OK(int32_t, NrParallelSolvingUnits, v == 1) // the search is single-threaded
GET_S(LogfileScoreEvolution) SET_S(LogfileScoreEvolution)
GET_S(LogfileSolutionEvolution) SET_S(LogfileSolutionEvolution)
GET_S(LogfileSolutionAges) SET_S(LogfileSolutionAges)
GET_S(LogfileSolvingUnitStatistics) SET_S(LogfileSolvingUnitStatistics)
GET_S(LogfileCleaningInfo) SET_S(LogfileCleaningInfo)
GET_S(OptimizerConnectionId) SET_S(OptimizerConnectionId)
GET(BOOL8, UseUserLocale) SET_OK(BOOL32, UseUserLocale, true)
GET(int32_t, LoggingInterval) SET_OK(int32_t, LoggingInterval, v >= 1)
GET(int32_t, NrMaxIterations) SET_VOID(int32_t, NrMaxIterations)
GET(double, TerminationValue) SET_VOID(double, TerminationValue)
GET(double, PoolGrowingFactor) SET_OK(double, PoolGrowingFactor, v > 1)
GET(int32_t, PoolGrowingRate) SET_OK(int32_t, PoolGrowingRate, v >= 1)
GET(double, MaxScore) SET_OK(double, MaxScore, true)
GET(BOOL8, UseSingleThreadedDeterminism) SET_VOID(BOOL32, UseSingleThreadedDeterminism)
GET(int32_t, MinRuntime) SET_OK(int32_t, MinRuntime, v >= 0)
GET(int32_t, MinNrIterations) SET_OK(int32_t, MinNrIterations, v >= 0)
GET(BOOL8, RelativeTimeTermination) SET_CHG(BOOL32, RelativeTimeTermination, true)
GET(BOOL8, RelativeTimeToLastTermination) SET_CHG(BOOL32, RelativeTimeToLastTermination, true)
GET(BOOL8, ValueTailingOffTermination) SET_CHG(BOOL32, ValueTailingOffTermination, true)
GET(BOOL8, ValueTrendTailingOffTermination) SET_CHG(BOOL32, ValueTrendTailingOffTermination, true)
GET(double, RelativeTimeTerminationFactor) SET_CHG(double, RelativeTimeTerminationFactor, v > 0)
GET(int32_t, TerminationMinNrBestSolutions) SET_CHG(int32_t, TerminationMinNrBestSolutions, v >= 0)
GET(double, RelativeTimeToLastTerminationFactor) SET_CHG(double, RelativeTimeToLastTerminationFactor, v > 0)
GET(double, RelativeTimeToLastTerminationInterval) SET_CHG(double, RelativeTimeToLastTerminationInterval, v >= 0)
GET(double, ValueTailingOffTerminationFactor) SET_OK(double, ValueTailingOffTerminationFactor, true)
GET(int32_t, OptimizerConnectionPort)
GET(int32_t, SecureOptimizerConnectionPort)

EXPORT BOOL8 Optimizer_SetNrObjectives(void* p, int32_t v) {
    if (v < 1 || O(p)->running) return 0;
    O(p)->NrObjectives = v;
    return 1;
}
// Obsolete setting: nothing changes, and the answer tells whether the value was already set.
EXPORT BOOL32 Optimizer_SetNrParallelOptimizers(void* p, int32_t v) { return O(p)->NrParallelOptimizers == v; }
EXPORT BOOL8 Optimizer_UsesRuntimeForScores(void* p) { return O(p)->UseRuntimeForScores; }
SET_VOID(BOOL32, UseRuntimeForScores)
EXPORT void Optimizer_SetDeterministicMode(void* p) { O(p)->DeterministicMode = true; }
EXPORT BOOL8 Optimizer_IsDeterministicMode(void* p) { return O(p)->DeterministicMode; }
EXPORT void Optimizer_SetInitialSeed(void* p, int32_t v) { O(p)->InitialSeed = v; O(p)->InitialSeedSet = true; }
EXPORT void Optimizer_EnableInputDataFetching(void* p) { O(p)->InputDataFetching = true; }
EXPORT BOOL8 Optimizer_IsInputDataFetchingEnabled(void* p) { return O(p)->InputDataFetching; }
EXPORT void Optimizer_EnableInitialSolutionFetching(void* p) { O(p)->InitialSolutionFetching = true; }
EXPORT BOOL8 Optimizer_IsInitialSolutionFetchingEnabled(void* p) { return O(p)->InitialSolutionFetching; }
EXPORT void Optimizer_SetInputSource(void* p, const char* source) { O(p)->InputSource = source ? source : ""; }
// Distributed optimization (connections between optimizers) is not available in this stand-in.
EXPORT BOOL8 Optimizer_SetOptimizerConnectionPort(void*, int32_t) { return 0; }
EXPORT BOOL8 Optimizer_SetSecureOptimizerConnectionPort(void*, int32_t) { return 0; }
EXPORT BOOL8 Optimizer_ConnectToOptimizer(void*, const char16_t*, int32_t, BOOL32) { return 0; }

EXPORT void* Optimizer_Create(intptr_t h) { Optimizer* o = new Optimizer; o->gch = h; return o; }
CALLBACK_SETTER(Optimizer, Destroy, destroy, cb_Void)
CALLBACK_SETTER(Optimizer, CreateSolvingUnits, createSolvingUnits, cb_CreateSolvingUnits)
CALLBACK_SETTER(Optimizer, CreateInputDataInternal, createInputData, cb_RetPointer)
CALLBACK_SETTER(Optimizer, CreateInitialSolutionInternal, createInitialSolution, cb_RetPointer)
CALLBACK_SETTER(Optimizer, HasInvalidSolutions, hasInvalidSolutions, cb_RetBool)
CALLBACK_SETTER(Optimizer, OnBestSolutionFound, onBestSolutionFound, cb_OnBestSolutionFound)
CALLBACK_SETTER(Optimizer, OnMultiObjectiveBestSolutionFound, onMultiObjectiveBestSolutionFound, cb_OnBestSolutionObjectiveFound)
CALLBACK_SETTER(Optimizer, OnSecondPassed, onSecondPassed, cb_OnSecondPassed)
CALLBACK_SETTER(Optimizer, OnSolutionWrite, onSolutionWrite, cb_OnSolutionWrite)
CALLBACK_SETTER(Optimizer, DeserializeInputData, deserializeInputData, cb_DeserializeData)
CALLBACK_SETTER(Optimizer, DeserializeSolution, deserializeSolution, cb_DeserializeData)
CALLBACK_SETTER(Optimizer, CanTerminate, canTerminate, cb_RetBool)

// ---------------------------------------------------------------- run state and results
static void releaseRun(Optimizer* o) {
    for (Solution** s : {&o->current, &o->best, &o->minInvalid}) { release(*s); *s = nullptr; }
    for (Solution* s : o->bestObjective) release(s);
    o->bestObjective.clear();
    for (SolvingUnit* u : o->units) destroyObject(u);
    o->units.clear();
    if (o->input) destroyObject(o->input);
    o->input = nullptr;
}

EXPORT void Optimizer_Destroy(void* p) {
    Optimizer* o = O(p);
    releaseRun(o);
    for (Solution* s : o->injected) release(s);
    for (ChangeObject* c : o->changes) destroyObject(c);
    destroyObject(o);
}

static intptr_t handleOf(Solution* s) { return s ? s->gch : 0; }
EXPORT intptr_t Optimizer_GetBestSolution(void* p) { return handleOf(O(p)->best); }
EXPORT intptr_t Optimizer_GetMinInvalidSolution(void* p) { return handleOf(O(p)->minInvalid); }
EXPORT intptr_t Optimizer_GetBestValidOrInvalidSolution(void* p) { return handleOf(O(p)->best ? O(p)->best : O(p)->minInvalid); }
EXPORT intptr_t Optimizer_GetBestSolutionObjective(void* p, int32_t i) {
    const auto& b = O(p)->bestObjective;
    return i >= 0 && size_t(i) < b.size() ? handleOf(b[i]) : 0;
}

// The arrays stay owned by the optimizer; the managed side copies them at once.
static void handOut(Optimizer* o, intptr_t** arr, int32_t* size) {
    if (arr) *arr = o->handleArray.empty() ? nullptr : o->handleArray.data();
    if (size) *size = int32_t(o->handleArray.size());
}
// Without a solution pool, the final solutions are the distinct best, current and least invalid ones.
static void finalSolutions(Optimizer* o, bool validOnly, intptr_t** arr, int32_t* size) {
    o->handleArray.clear();
    for (Solution* s : {o->best, o->current, o->minInvalid})
        if (s && !s->illegal && (!validOnly || s->invalidity == 0) &&
            std::find(o->handleArray.begin(), o->handleArray.end(), s->gch) == o->handleArray.end())
            o->handleArray.push_back(s->gch);
    handOut(o, arr, size);
}
EXPORT void Optimizer_GetAllFinalSolutions(void* p, intptr_t** arr, int32_t* size) { finalSolutions(O(p), false, arr, size); }
EXPORT void Optimizer_GetAllValidFinalSolutions(void* p, intptr_t** arr, int32_t* size) { finalSolutions(O(p), true, arr, size); }
EXPORT void Optimizer_GetSolvingUnits(void* p, intptr_t** arr, int32_t* size) {
    Optimizer* o = O(p);
    o->handleArray.clear();
    for (SolvingUnit* u : o->units) o->handleArray.push_back(u->gch);
    handOut(o, arr, size);
}

EXPORT int32_t Optimizer_GetTerminationReason(void* p) { return O(p)->terminationReason; }
EXPORT BOOL8 Optimizer_IsRunning(void* p) { return O(p)->running; }
EXPORT BOOL8 Optimizer_IsFinished(void* p) { return O(p)->finished; }
EXPORT BOOL8 Optimizer_IsInitialized(void* p) { return O(p)->initialized; }
EXPORT double Optimizer_GetTime(void* p) { return O(p)->time; }
EXPORT double Optimizer_GetDuration(void* p) { return O(p)->duration; }
EXPORT double Optimizer_GetCPUTime(void* p) { return O(p)->cpuTime; }
EXPORT int64_t Optimizer_GetNrIterations(void* p) { return O(p)->nrIterations; }
EXPORT int64_t Optimizer_GetNrSolvingUnitCalls(void* p) { return O(p)->nrSolvingUnitCalls; }
// There is no solution repository, so no hash chains and no cleaning; collisions are moves that
// gave back the current solution unchanged.
EXPORT double Optimizer_GetAverageChainLength(void*) { return 0; }
EXPORT double Optimizer_GetCleaningTime(void*) { return 0; }
EXPORT double Optimizer_GetSolutionCollisionFactor(void* p) {
    Optimizer* o = O(p);
    int64_t existing = 0;
    for (SolvingUnit* u : o->units) existing += u->nrExisting;
    return o->nrSolvingUnitCalls ? double(existing) / o->nrSolvingUnitCalls : 0;
}

// ---------------------------------------------------------------- control from other threads
EXPORT void Optimizer_Stop(void* p) { O(p)->stopRequested = true; }
EXPORT BOOL32 Optimizer_Pause(void* p, BOOL32) {
    Optimizer* o = O(p);
    return o->running && !o->paused.exchange(true);
}
EXPORT BOOL32 Optimizer_Resume(void* p) { return O(p)->paused.exchange(false); }
// Injected solutions and changes are taken over by the engine and handled by the search loop
// (or at the start of the next run).
EXPORT void Optimizer_Inject(void* p, void* sol, const char16_t*) {
    std::lock_guard<std::mutex> l(O(p)->queueLock);
    retain(static_cast<Solution*>(sol));
    O(p)->injected.push_back(static_cast<Solution*>(sol));
}
EXPORT void Optimizer_HandleChange(void* p, void* co) {
    std::lock_guard<std::mutex> l(O(p)->queueLock);
    O(p)->changes.push_back(static_cast<ChangeObject*>(co));
}

static std::atomic<int64_t> globalSeed{0};
static std::atomic<bool> globalSeedSet{false};
EXPORT void Optimizer_StaticSetInitialSeed(int32_t seed) { globalSeed = seed; globalSeedSet = true; }

// ---------------------------------------------------------------- the search
using Clock = std::chrono::steady_clock;
static double seconds(Clock::duration d) { return std::chrono::duration<double>(d).count(); }
static double threadCpuTime() {
    timespec ts;
    clock_gettime(CLOCK_THREAD_CPUTIME_ID, &ts);
    return ts.tv_sec + ts.tv_nsec * 1e-9;
}

static void evaluate(Solution* s) {
    s->value = s->getValue ? s->getValue() : 0;
    s->invalidity = s->getInvalidity ? s->getInvalidity() : 0;
}
// Lower invalidity is better (0 is valid); at equal invalidity a higher value is better.
static bool better(double inv1, double val1, double inv2, double val2) { return inv1 != inv2 ? inv1 < inv2 : val1 > val2; }
static bool better(const Solution* a, const Solution* b) { return better(a->invalidity, a->value, b->invalidity, b->value); }
static bool sameSolution(Solution* a, Solution* b) {
    return a->hash && b->hash && a->equals && a->hash() == b->hash() && a->equals(b->gch);
}

// Keeps s when it is a new best valid solution (also per objective), or the least invalid one
// while the problem has invalid solutions, and reports new best solutions.
static void track(Optimizer* o, Solution* s, SolvingUnit* su, double t) {
    if (s->invalidity != 0) {
        if (o->keepInvalid && (!o->minInvalid || better(s, o->minInvalid))) assign(o->minInvalid, s);
        return;
    }
    if (!o->best || better(s, o->best)) {
        assign(o->best, s);
        o->nrBestSolutions++;
        if (su) su->nrBestFound++;
        if (o->onBestSolutionFound) o->onBestSolutionFound(t, s->gch, su ? su->gch : 0);
        onBestFound(o->cl, t, s, su);
    }
    if (o->NrObjectives > 1 && s->getValueObjective)
        for (int32_t i = 0; i < int32_t(o->bestObjective.size()); i++) {
            double v = s->getValueObjective(i);
            if (o->bestObjective[i] && v <= o->bestObjectiveValue[i]) continue;
            assign(o->bestObjective[i], s);
            o->bestObjectiveValue[i] = v;
            if (o->onMultiObjectiveBestSolutionFound) o->onMultiObjectiveBestSolutionFound(t, s->gch, i, su ? su->gch : 0);
            onBestObjectiveFound(o->cl, t, s, i, su);
        }
}

// Applies queued changes (merged into the first one) to the input, the units and the kept
// solutions, which are then evaluated and ranked anew, and takes in injected solutions.
static void applyQueued(Optimizer* o, double t) {
    std::vector<Solution*> injected;
    std::vector<ChangeObject*> changes;
    {
        std::lock_guard<std::mutex> l(o->queueLock);
        injected.swap(o->injected);
        changes.swap(o->changes);
    }
    if (!changes.empty()) {
        ChangeObject* co = changes[0];
        for (size_t i = 1; i < changes.size(); i++) {
            if (co->merge) co->merge(changes[i]->gch);
            destroyObject(changes[i]);
        }
        if (o->input && o->input->handleChange) o->input->handleChange(co->gch);
        for (SolvingUnit* u : o->units)
            if (u->handleChange) u->handleChange(co->gch);
        std::vector<Solution*> kept;
        for (Solution* s : {o->current, o->best, o->minInvalid}) kept.push_back(s);
        kept.insert(kept.end(), o->bestObjective.begin(), o->bestObjective.end());
        std::sort(kept.begin(), kept.end());
        kept.erase(std::unique(kept.begin(), kept.end()), kept.end());
        kept.erase(std::remove(kept.begin(), kept.end(), nullptr), kept.end());
        for (Solution* s : kept) {
            retain(s);
            if (s->handleChange) s->handleChange(co->gch);
            evaluate(s);
        }
        destroyObject(co);
        for (Solution** slot : {&o->best, &o->minInvalid}) { release(*slot); *slot = nullptr; }
        for (Solution*& s : o->bestObjective) { release(s); s = nullptr; }
        for (Solution* s : kept) {
            if (!s->illegal) track(o, s, nullptr, t);
            release(s);
        }
    }
    for (Solution* s : injected) {
        if (!s->illegal) {
            evaluate(s);
            track(o, s, nullptr, t);
            if (o->current && !better(o->current, s)) assign(o->current, s);
        }
        release(s);
    }
}

// Roulette over the scores of the active units, with a uniform pick one time in ten.
static SolvingUnit* pickUnit(Optimizer* o, std::mt19937_64& rng) {
    std::vector<SolvingUnit*> active;
    std::vector<double> weights;
    for (SolvingUnit* u : o->units)
        if (u->active) { active.push_back(u); weights.push_back(unitScore(u)); }
    if (active.empty()) return nullptr;
    if (std::uniform_int_distribution<int>(0, 9)(rng) == 0)
        return active[std::uniform_int_distribution<size_t>(0, active.size() - 1)(rng)];
    return active[std::discrete_distribution<size_t>(weights.begin(), weights.end())(rng)];
}

static bool search(Optimizer* o, Solution* initial, std::mt19937_64& rng, Clock::time_point t0, intptr_t* exception) {
    o->keepInvalid = o->hasInvalidSolutions && o->hasInvalidSolutions();
    BOOL32 ignore = o->IgnoreSolvingUnitExceptions;
    // Two calls: the first creates the units and answers their number, the second copies them
    // (always made, and never into a null buffer, because the managed side expects it).
    if (o->createSolvingUnits) {
        int32_t n = std::max(o->createSolvingUnits(0, nullptr, ignore), 0);
        std::vector<int64_t> items(n + 1);
        n = o->createSolvingUnits(n, items.data(), ignore);
        for (int32_t i = 0; i < n; i++) {
            SolvingUnit* u = reinterpret_cast<SolvingUnit*>(items[i]);
            u->owner = o;
            o->units.push_back(u);
        }
    }
    o->initialized = true;
    auto elapsed = [&] { return seconds(Clock::now() - t0) - o->pausedTime; };
    evaluate(initial);
    assign(o->current, initial);
    o->haveWorst = true;
    o->worstValue = initial->value;
    o->worstInvalidity = initial->invalidity;
    track(o, initial, nullptr, 0);
    int lastSecond = 0;
    while (true) {
        double t = o->time = elapsed();
        applyQueued(o, t);
        cancelRequested(o->cl);
        if (o->stopRequested && (!o->canTerminate || o->canTerminate())) { o->terminationReason = TR_Stopped; break; }
        if (o->paused) {
            auto p0 = Clock::now();
            while (o->paused && !o->stopRequested) std::this_thread::sleep_for(std::chrono::milliseconds(10));
            o->pausedTime += seconds(Clock::now() - p0);
            continue;
        }
        if (o->Runtime > 0 && t >= o->Runtime) { o->terminationReason = TR_Time; break; }
        if (o->NrMaxIterations > 0 && o->nrIterations >= o->NrMaxIterations) { o->terminationReason = TR_Iteration; break; }
        if (o->NrMaxSolvingUnitCalls > 0 && o->nrSolvingUnitCalls >= o->NrMaxSolvingUnitCalls) { o->terminationReason = TR_SolvingUnitCalls; break; }
        if (std::isfinite(o->TerminationValue) && o->best && o->best->value >= o->TerminationValue) { o->terminationReason = TR_Value; break; }
        SolvingUnit* su = pickUnit(o, rng);
        if (!su) { o->terminationReason = TR_NoActiveSolvingUnits; break; }

        Solution* cur = o->current;
        Solution* cand = cur->copy ? reinterpret_cast<Solution*>(cur->copy()) : nullptr; // owned by the engine
        retain(cand);
        intptr_t e = 0;
        auto w0 = Clock::now();
        bool moved = cand && su->work && su->work(cand->gch, &e);
        su->runtime += seconds(Clock::now() - w0);
        su->nrCalls++;
        o->nrSolvingUnitCalls++;
        if (e) {
            if (exception) *exception = e;
            release(cand);
            break;
        }
        if (!moved) su->nrRejections++;
        else if (cand->illegal) su->nrIllegal++;
        else {
            evaluate(cand);
            if (cur->invalidity == 0 && cand->invalidity != 0) su->nrValidToInvalid++;
            if (cur->invalidity != 0 && cand->invalidity == 0) su->nrInvalidToValid++;
            // the gain in the first criterion that differs: invalidity, else value
            double gain = cand->invalidity != cur->invalidity ? cur->invalidity - cand->invalidity : cand->value - cur->value;
            bool existing = false;
            if (better(cand, cur)) { su->nrImprovements++; su->sumImprovement += gain; }
            else if (better(cur, cand)) { su->nrDeteriorations++; su->sumDeterioration -= gain; su->nrTooBad++; }
            else { su->nrEquality++; existing = sameSolution(cand, cur); su->nrExisting += existing; }
            if (better(o->worstInvalidity, o->worstValue, cand->invalidity, cand->value)) {
                o->worstValue = cand->value;
                o->worstInvalidity = cand->invalidity;
                su->nrWorstFound++;
            }
            track(o, cand, su, t);
            if (!existing && !better(cur, cand)) assign(o->current, cand); // accept when not worse
            o->nrIterations++;
        }
        release(cand);
        if (int(t) > lastSecond) {
            lastSecond = int(t);
            if (o->onSecondPassed) o->onSecondPassed(t);
        }
    }
    for (SolvingUnit* u : o->units)
        if (u->stop) u->stop();
    return !(exception && *exception);
}

// Creates input data, the initial solution and the solving units through the callbacks and runs
// the search. The objects of the previous run are destroyed first; the best and least invalid
// solutions stay alive until the next run or Optimizer_Destroy.
bool runOptimization(Optimizer* o, intptr_t* exception) {
    if (exception) *exception = 0;
    if (o->running.exchange(true)) return false;
    releaseRun(o);
    o->finished = o->initialized = false;
    o->terminationReason = TR_Unknown;
    o->nrIterations = o->nrSolvingUnitCalls = o->nrBestSolutions = 0;
    o->time = o->duration = o->cpuTime = o->pausedTime = 0;
    o->bestObjective.assign(o->NrObjectives > 1 ? o->NrObjectives : 0, nullptr);
    o->bestObjectiveValue.assign(o->bestObjective.size(), -HUGE_VAL);
    std::mt19937_64 rng(o->InitialSeedSet ? uint64_t(o->InitialSeed) : globalSeedSet ? uint64_t(globalSeed) : std::random_device{}());
    auto t0 = Clock::now();
    double cpu0 = threadCpuTime();
    bool ok = true;
    o->input = o->createInputData ? reinterpret_cast<InputData*>(o->createInputData()) : nullptr;
    if (!o->input) ok = false;
    else {
        Solution* initial = o->createInitialSolution ? reinterpret_cast<Solution*>(o->createInitialSolution()) : nullptr;
        retain(initial);
        if (!initial) o->terminationReason = TR_NoInitialSolution;
        else if (initial->illegal) o->terminationReason = TR_InitialSolutionIllegal;
        else ok = search(o, initial, rng, t0, exception);
        release(initial);
    }
    o->time = o->duration = seconds(Clock::now() - t0) - o->pausedTime;
    o->cpuTime = threadCpuTime() - cpu0;
    o->finished = true;
    o->stopRequested = o->paused = false;
    o->running = false;
    return ok;
}

EXPORT BOOL8 Optimizer_Run(void* p, intptr_t* exception) { return runOptimization(O(p), exception); }
