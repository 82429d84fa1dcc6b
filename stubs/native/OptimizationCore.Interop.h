// Stand-in for the native optimization engine OptimizationCore.Interop, which cannot be had.
// Written from what the managed wrapper (ManagedOptimizationCore) binds and calls back: the objects the
// wrapper creates, the callbacks it registers, and a single-threaded local search that drives them.
#pragma once
#include <atomic>
#include <cmath>
#include <cstdint>
#include <mutex>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

typedef int32_t BOOL32; // a managed bool without MarshalAs crosses as a 4-byte BOOL
typedef uint8_t BOOL8;  // [return: MarshalAs(UnmanagedType.I1)]

// Callback types of Core/Internal/CallbackDelegates.cs (GCHandle values cross as intptr_t).
typedef void (*cb_Void)();
typedef void (*cb_Par1Int)(int32_t);
typedef void (*cb_Par1String)(const char16_t*);
typedef intptr_t (*cb_RetPointer)();
typedef double (*cb_RetDouble)();
typedef BOOL32 (*cb_RetBool)();
typedef uint32_t (*cb_RetUInt)();
typedef int32_t (*cb_ToString)(char16_t** s);
typedef BOOL32 (*cb_SolvingUnitWork)(intptr_t sol, intptr_t* e);
typedef int32_t (*cb_Serialize)(void* dest, intptr_t* e);
typedef int32_t (*cb_CreateSolvingUnits)(int32_t c, int64_t* items, BOOL32 ignoreExceptions);
typedef void (*cb_OnSecondPassed)(double);
typedef void (*cb_OnBestSolutionFound)(double, intptr_t sol, intptr_t su);
typedef void (*cb_OnBestSolutionObjectiveFound)(double, intptr_t sol, int32_t objectiveIdx, intptr_t su);
typedef void (*cb_ChangeObject)(intptr_t co);
typedef void (*cb_PrintTerminationReason)(int32_t);
typedef void (*cb_OnSolutionWrite)(double, intptr_t sol, int32_t objectiveIdx);
typedef double (*cb_GetValueObjective)(int32_t);
typedef void (*cb_FreeMemory)(void*);
typedef intptr_t (*cb_DeserializeData)(void* data, int32_t size);
typedef BOOL32 (*cb_EqualsSolution)(intptr_t other);
typedef intptr_t (*cb_CopySolution)();
typedef intptr_t (*cb_CopySolvingUnit)(intptr_t* e);
typedef void (*cb_SetIntParameter)(const char16_t*, int32_t);
typedef void (*cb_SetInt64Parameter)(const char16_t*, int64_t);
typedef void (*cb_SetStringParameter)(const char16_t*, const char16_t*);
typedef void (*cb_SetDoubleParameter)(const char16_t*, double);
typedef void (*cb_SetBoolParameter)(const char16_t*, BOOL32);

enum TerminationReason { TR_Unknown, TR_Time, TR_Value, TR_Iteration, TR_RelativeTime, TR_RelativeTimeToLast,
    TR_ValueTailingOff, TR_ValueTrendTailingOff, TR_Stopped, TR_NoActiveSolvingUnits, TR_Paused,
    TR_NoMoreSolutions, TR_NoInitialSolution, TR_InitialSolutionIllegal, TR_SolvingUnitCalls };

struct Optimizer;
struct CommandLineOptimizer;

// Every native object keeps the GCHandle value it was created with; the managed side frees that
// handle in the destroy callback, which the engine calls exactly once (destroyObject).
struct InputData { intptr_t gch; cb_Void destroy = nullptr; cb_ChangeObject handleChange = nullptr; cb_Serialize serialize = nullptr; };
struct ChangeObject { intptr_t gch; cb_Void destroy = nullptr; cb_ChangeObject merge = nullptr; };

struct Solution {
    intptr_t gch;
    cb_Void destroy = nullptr; cb_RetDouble getValue = nullptr; cb_GetValueObjective getValueObjective = nullptr;
    cb_RetDouble getInvalidity = nullptr; cb_RetUInt hash = nullptr; cb_CopySolution copy = nullptr;
    cb_EqualsSolution equals = nullptr; cb_ChangeObject handleChange = nullptr; cb_ToString toString = nullptr;
    cb_Serialize serialize = nullptr; cb_FreeMemory freeMemory = nullptr;
    bool illegal = false;
    int refs = 0;                      // holders inside the engine (current, best, min invalid, ...)
    double value = 0, invalidity = 0;  // as of the last evaluation
};

struct SolvingUnit {
    intptr_t gch; std::string name; int32_t parType;
    cb_Void destroy = nullptr; cb_RetBool isDeterministic = nullptr; cb_RetBool isDeterministicallyRejecting = nullptr;
    cb_Void stop = nullptr; cb_CopySolvingUnit copy = nullptr; cb_SolvingUnitWork work = nullptr; cb_ChangeObject handleChange = nullptr;
    Optimizer* owner = nullptr;
    std::atomic<bool> active{true};
    std::atomic<int64_t> nrExceptions{0};
    int64_t nrCalls = 0, nrImprovements = 0, nrEquality = 0, nrDeteriorations = 0, nrValidToInvalid = 0,
            nrInvalidToValid = 0, nrBestFound = 0, nrWorstFound = 0, nrRejections = 0, nrExisting = 0,
            nrTooBad = 0, nrIllegal = 0;
    double sumImprovement = 0, sumDeterioration = 0, runtime = 0; // runtime: seconds spent in Work
};

// Stored optimizer settings: X(type, name, default). Names follow the Get/Set exports.
#define OPTIMIZER_SETTINGS(X) \
    X(int32_t, ValueTailingOffTerminationSteps, 10) X(int32_t, ValueTrendTailingOffTerminationNrDerivations, 1) \
    X(int32_t, ValueTailingOffTerminationDivisionType, 1) X(int32_t, ValueTailingOffTerminationReference, 0) \
    X(int32_t, SolutionExchangeMode, 0) X(int32_t, SolutionExchangeInterval, 100) \
    X(int32_t, SolutionDistributionInterval, 10) X(int32_t, FirstSolutionDistributionInterval, 10) \
    X(int32_t, DataCompressionThreshold, 0) X(int32_t, IntermediateSolutionInterval, 0) X(int32_t, Runtime, 10) \
    X(int32_t, PoolSize, 1) X(int32_t, MaxPoolSize, 1000) X(int32_t, NrParallelOptimizers, 1) \
    X(int32_t, NrParallelSolvingUnits, 1) X(int32_t, LoggingInterval, 1) X(int32_t, NrMaxIterations, 0) \
    X(int32_t, PoolGrowingRate, 1) X(int32_t, MinRuntime, 0) X(int32_t, MinNrIterations, 0) \
    X(int32_t, TerminationMinNrBestSolutions, 3) X(int32_t, NrObjectives, 1) X(int32_t, InitialSeed, 0) \
    X(int64_t, NrMaxSolvingUnitCalls, 0) X(int64_t, MinNrSolvingUnitCalls, 0) \
    X(double, ValueTrendTailingOffTerminationFactor, 0) X(double, TerminationValue, HUGE_VAL) \
    X(double, PoolGrowingFactor, 2) X(double, MaxScore, HUGE_VAL) X(double, RelativeTimeTerminationFactor, 2) \
    X(double, RelativeTimeToLastTerminationFactor, 2) X(double, RelativeTimeToLastTerminationInterval, 0) \
    X(double, ValueTailingOffTerminationFactor, 0) \
    X(bool, IgnoreSolvingUnitExceptions, false) X(bool, UseRuntimeForScores, true) X(bool, UseUserLocale, false) \
    X(bool, UseSingleThreadedDeterminism, false) X(bool, RelativeTimeTermination, false) \
    X(bool, RelativeTimeToLastTermination, false) X(bool, ValueTailingOffTermination, false) \
    X(bool, ValueTrendTailingOffTermination, false) X(bool, DeterministicMode, false) X(bool, InitialSeedSet, false) \
    X(bool, InputDataFetching, false) X(bool, InitialSolutionFetching, false) \
    X(int32_t, OptimizerConnectionPort, 0) X(int32_t, SecureOptimizerConnectionPort, 0) \
    X(std::string, LogfileScoreEvolution, "") X(std::string, LogfileSolutionEvolution, "") \
    X(std::string, LogfileSolutionAges, "") X(std::string, LogfileSolvingUnitStatistics, "") \
    X(std::string, LogfileCleaningInfo, "") X(std::string, OptimizerConnectionId, "") X(std::string, InputSource, "")

struct Optimizer {
    intptr_t gch;
#define DECLARE_SETTING(T, name, def) T name = def;
    OPTIMIZER_SETTINGS(DECLARE_SETTING)
    cb_Void destroy = nullptr; cb_CreateSolvingUnits createSolvingUnits = nullptr; cb_RetPointer createInputData = nullptr;
    cb_RetPointer createInitialSolution = nullptr; cb_RetBool hasInvalidSolutions = nullptr;
    cb_OnBestSolutionFound onBestSolutionFound = nullptr; cb_OnBestSolutionObjectiveFound onMultiObjectiveBestSolutionFound = nullptr;
    cb_OnSecondPassed onSecondPassed = nullptr; cb_OnSolutionWrite onSolutionWrite = nullptr;
    cb_DeserializeData deserializeInputData = nullptr, deserializeSolution = nullptr; cb_RetBool canTerminate = nullptr;

    // state of the current or last run
    InputData* input = nullptr;
    std::vector<SolvingUnit*> units;
    Solution *current = nullptr, *best = nullptr, *minInvalid = nullptr;
    bool keepInvalid = false, haveWorst = false; double worstValue = 0, worstInvalidity = 0;
    std::vector<Solution*> bestObjective; std::vector<double> bestObjectiveValue;
    std::vector<intptr_t> handleArray; // native-owned arrays handed out by the Get...s exports
    std::atomic<bool> running{false}, finished{false}, initialized{false}, stopRequested{false}, paused{false};
    int32_t terminationReason = TR_Unknown;
    std::atomic<int64_t> nrIterations{0}, nrSolvingUnitCalls{0}; int64_t nrBestSolutions = 0;
    std::atomic<double> time{0}; double duration = 0, cpuTime = 0, pausedTime = 0;
    std::mutex queueLock; // guards the two queues, which other threads may fill during a run
    std::vector<Solution*> injected; std::vector<ChangeObject*> changes;
    CommandLineOptimizer* cl = nullptr; // set while a command-line run prints best solutions
};

// Shared between the two source files.
std::string toUtf8(const char16_t* s);
std::string toUtf8(const std::u16string& s);
std::u16string toUtf16(const std::string& s);
std::string solutionText(Solution* s); // the solution's own ToString, freed through its FreeMemory callback
bool runOptimization(Optimizer* o, intptr_t* exception); // false: no input data, already running, or exception
void onBestFound(CommandLineOptimizer* cl, double time, Solution* s, SolvingUnit* su);
void onBestObjectiveFound(CommandLineOptimizer* cl, double time, Solution* s, int32_t objectiveIdx, SolvingUnit* su);
bool cancelRequested(CommandLineOptimizer* cl); // Ctrl+C during a command-line run that allows cancelling
extern "C" void Optimizer_StaticSetInitialSeed(int32_t seed);
