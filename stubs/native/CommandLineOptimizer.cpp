// Stand-in for the command-line front end of the native optimization engine OptimizationCore.Interop,
// which cannot be had. Written from Util/CommandLineOptimizer.cs of ManagedOptimizationCore: options that the
// program registers plus the engine's own (--input, --time, --iterations, --seed, --statistics,
// --help), handed over through the registered callbacks, then a run and the default printouts.
#include "OptimizationCore.Interop.h"
#include <algorithm>
#include <charconv>
#include <climits>
#include <csignal>
#include <sys/stat.h>

enum ParamType { P_Int, P_Int64, P_String, P_Double, P_Bool };

struct Param {
    std::string group, name, description, valueName;
    char shortName = 0;
    ParamType type = P_Bool;
    bool mandatory = false, hasDefault = false, engine = false;
    int64_t imin = 0, imax = 0, idef = 0;
    double dmin = 0, dmax = 0, ddef = 0;
    std::u16string sdef;
    bool bdef = false;
    // parsed from the command line
    bool given = false, b = false;
    int64_t i = 0;
    double d = 0;
    std::u16string s;
};

struct CommandLineOptimizer {
    intptr_t gch;
    Optimizer* opt;
    bool allowCancel;
    cb_Void destroy = nullptr, cancel = nullptr, printResult = nullptr, printStatistics = nullptr, printSummary = nullptr;
    cb_Par1Int globalSeed = nullptr;
    cb_OnBestSolutionFound printBest = nullptr;
    cb_OnBestSolutionObjectiveFound printBestObjective = nullptr;
    cb_PrintTerminationReason printReason = nullptr;
    cb_Par1String inputSource = nullptr, printLine = nullptr, printErrorLine = nullptr;
    cb_SetIntParameter setInt = nullptr;
    cb_SetInt64Parameter setInt64 = nullptr;
    cb_SetStringParameter setString = nullptr;
    cb_SetDoubleParameter setDouble = nullptr;
    cb_SetBoolParameter setBool = nullptr;
    cb_RetBool checkParameters = nullptr;
    std::vector<Param> params;
    std::string program;

    Param& param(const std::string& n) {
        for (Param& p : params)
            if (p.name == n) return p;
        return params.front();
    }
};
#define C(p) static_cast<CommandLineOptimizer*>(p)

EXPORT void CommandLineOptimizer_DefaultPrintBestSolution(void* p, double t, void* sol, void* su);
EXPORT void CommandLineOptimizer_DefaultPrintBestSolutionObjective(void* p, double t, void* sol, int32_t i, void* su);
EXPORT void CommandLineOptimizer_DefaultPrintResult(void* p);
EXPORT void CommandLineOptimizer_DefaultPrintSolvingUnitStatistics(void* p);
EXPORT void CommandLineOptimizer_DefaultPrintTerminationReason(void* p, int32_t reason);
EXPORT void CommandLineOptimizer_DefaultPrintSummary(void* p);

static const char* const engineGroup = "Optimizer Parameters";

static Param& addParam(CommandLineOptimizer* c, const std::string& group, const std::string& name, int8_t shortName,
                       const std::string& description, ParamType type, bool mandatory, bool engine = false) {
    Param p;
    p.group = group; p.name = name; p.shortName = char(shortName); p.description = description;
    p.type = type; p.mandatory = mandatory; p.engine = engine;
    p.valueName = type == P_String ? "<string>" : type == P_Double ? "<number>" : type == P_Bool ? "" : "<int>";
    for (Param& q : c->params) // registering a name again replaces the earlier option
        if (!q.engine && q.name == name) return q = p;
    c->params.push_back(p);
    return c->params.back();
}

EXPORT void* CommandLineOptimizer_Create(intptr_t h, void* opt, BOOL32 requireInput, BOOL32 allowCancel) {
    CommandLineOptimizer* c = new CommandLineOptimizer;
    c->gch = h;
    c->opt = static_cast<Optimizer*>(opt);
    c->allowCancel = allowCancel;
    addParam(c, engineGroup, "input", 'i', "the input file", P_String, requireInput, true).valueName = "<file>";
    Param& t = addParam(c, engineGroup, "time", 't', "the runtime in seconds, 0 for no time limit", P_Int, false, true);
    t.valueName = "<seconds>"; t.imax = INT_MAX; t.hasDefault = true;
    Param& it = addParam(c, engineGroup, "iterations", 0, "the maximal number of iterations, 0 for no limit", P_Int, false, true);
    it.valueName = "<n>"; it.imax = INT_MAX; it.hasDefault = true;
    Param& s = addParam(c, engineGroup, "seed", 0, "the initial random seed", P_Int, false, true);
    s.valueName = "<n>"; s.imin = INT_MIN; s.imax = INT_MAX;
    addParam(c, engineGroup, "statistics", 0, "print the solving unit statistics at the end", P_Bool, false, true);
    addParam(c, engineGroup, "help", 'h', "print this help", P_Bool, false, true);
    return c;
}
EXPORT void CommandLineOptimizer_Destroy(void* p) {
    CommandLineOptimizer* c = C(p);
    if (c->destroy) c->destroy();
    delete c;
}

#define CL_CALLBACK(name, field, cbType) \
    EXPORT void CommandLineOptimizer_Set##name##Callback(void* p, cbType cb) { C(p)->field = cb; }
CL_CALLBACK(Destroy, destroy, cb_Void)
CL_CALLBACK(GlobalInitialSeed, globalSeed, cb_Par1Int)
CL_CALLBACK(CancelOptimization, cancel, cb_Void)
CL_CALLBACK(PrintBestSolution, printBest, cb_OnBestSolutionFound)
CL_CALLBACK(PrintBestSolutionObjective, printBestObjective, cb_OnBestSolutionObjectiveFound)
CL_CALLBACK(PrintResult, printResult, cb_Void)
CL_CALLBACK(PrintSolvingUnitStatistics, printStatistics, cb_Void)
CL_CALLBACK(PrintTerminationReason, printReason, cb_PrintTerminationReason)
CL_CALLBACK(PrintSummary, printSummary, cb_Void)
CL_CALLBACK(InputSource, inputSource, cb_Par1String)
CL_CALLBACK(SetIntParameter, setInt, cb_SetIntParameter)
CL_CALLBACK(SetInt64Parameter, setInt64, cb_SetInt64Parameter)
CL_CALLBACK(SetStringParameter, setString, cb_SetStringParameter)
CL_CALLBACK(SetDoubleParameter, setDouble, cb_SetDoubleParameter)
CL_CALLBACK(SetBoolParameter, setBool, cb_SetBoolParameter)
CL_CALLBACK(CheckParameters, checkParameters, cb_RetBool)
CL_CALLBACK(PrintLine, printLine, cb_Par1String)
CL_CALLBACK(PrintErrorLine, printErrorLine, cb_Par1String)

#define ADD_ARGS void* p, const char16_t* g, const char16_t* n, int8_t sn, const char16_t* d
#define ADD(type, mandatory) Param& q = addParam(C(p), toUtf8(g), toUtf8(n), sn, toUtf8(d), type, mandatory)
EXPORT void CommandLineOptimizer_AddIntParameter(ADD_ARGS, int32_t mn, int32_t mx) { ADD(P_Int, false); q.imin = mn; q.imax = mx; }
EXPORT void CommandLineOptimizer_AddIntParameterEx(ADD_ARGS, BOOL32 m, int32_t def, int32_t mn, int32_t mx) {
    ADD(P_Int, m); q.imin = mn; q.imax = mx; q.idef = def; q.hasDefault = true;
}
EXPORT void CommandLineOptimizer_AddInt64Parameter(ADD_ARGS, int64_t mn, int64_t mx) { ADD(P_Int64, false); q.imin = mn; q.imax = mx; }
EXPORT void CommandLineOptimizer_AddInt64ParameterEx(ADD_ARGS, BOOL32 m, int64_t def, int64_t mn, int64_t mx) {
    ADD(P_Int64, m); q.imin = mn; q.imax = mx; q.idef = def; q.hasDefault = true;
}
EXPORT void CommandLineOptimizer_AddStringParameter(ADD_ARGS) { ADD(P_String, false); (void)q; }
EXPORT void CommandLineOptimizer_AddStringParameterEx(ADD_ARGS, BOOL32 m, const char16_t* def) {
    ADD(P_String, m); q.sdef = def ? def : u""; q.hasDefault = true;
}
EXPORT void CommandLineOptimizer_AddDoubleParameter(ADD_ARGS, double mn, double mx) { ADD(P_Double, false); q.dmin = mn; q.dmax = mx; }
EXPORT void CommandLineOptimizer_AddDoubleParameterEx(ADD_ARGS, BOOL32 m, double def, double mn, double mx) {
    ADD(P_Double, m); q.dmin = mn; q.dmax = mx; q.ddef = def; q.hasDefault = true;
}
EXPORT void CommandLineOptimizer_AddBoolParameter(ADD_ARGS) { ADD(P_Bool, false); (void)q; }
EXPORT void CommandLineOptimizer_AddBoolParameterEx(ADD_ARGS, BOOL32 m, BOOL32 def) {
    ADD(P_Bool, m); q.bdef = def; q.hasDefault = true;
}

// ---------------------------------------------------------------- output
static void line(CommandLineOptimizer* c, const std::string& s, bool error = false) {
    cb_Par1String cb = error ? c->printErrorLine : c->printLine;
    if (cb) cb(toUtf16(s).c_str());
    else fprintf(error ? stderr : stdout, "%s\n", s.c_str());
}
// Locale-independent number text.
static std::string num(double v, int precision = -1) {
    char buf[64];
    auto r = precision < 0 ? std::to_chars(buf, buf + sizeof buf, v)
                           : std::to_chars(buf, buf + sizeof buf, v, std::chars_format::fixed, precision);
    return std::string(buf, r.ptr);
}
static std::string pad(std::string s, size_t width) { return s.size() < width ? s + std::string(width - s.size(), ' ') : s + " "; }

static std::string defaultText(const Param& p) {
    switch (p.type) {
    case P_Int: case P_Int64: return std::to_string(p.idef);
    case P_Double: return num(p.ddef);
    case P_String: return "\"" + toUtf8(p.sdef) + "\"";
    default: return p.bdef ? "true" : "false";
    }
}

static void usage(CommandLineOptimizer* c) {
    line(c, "Usage: " + c->program + " [options]");
    std::vector<std::string> groups;
    for (const Param& p : c->params)
        if (std::find(groups.begin(), groups.end(), p.group) == groups.end()) groups.push_back(p.group);
    for (const std::string& g : groups) {
        line(c, g + ":");
        for (const Param& p : c->params) {
            if (p.group != g) continue;
            std::string left = "  --" + p.name + (p.shortName ? std::string(", -") + p.shortName : "");
            if (!p.valueName.empty()) left += " " + p.valueName;
            std::string text = p.description;
            if (p.mandatory) text += " (mandatory)";
            else if (p.hasDefault) text += " (default: " + defaultText(p) + ")";
            if (!p.engine && (p.type == P_Int || p.type == P_Int64))
                text += " [" + std::to_string(p.imin) + ".." + std::to_string(p.imax) + "]";
            if (!p.engine && p.type == P_Double) text += " [" + num(p.dmin) + ".." + num(p.dmax) + "]";
            line(c, pad(left, 34) + text);
        }
    }
}

// ---------------------------------------------------------------- parsing
static bool parseValue(Param& p, const std::string& v) {
    const char *b = v.c_str(), *e = b + v.size();
    switch (p.type) {
    case P_Int: case P_Int64: {
        int64_t x;
        auto r = std::from_chars(b + (v.size() > 1 && v[0] == '+'), e, x);
        if (v.empty() || r.ec != std::errc() || r.ptr != e || x < p.imin || x > p.imax) return false;
        p.i = x;
        return true;
    }
    case P_Double: {
        double x;
        auto r = std::from_chars(b + (v.size() > 1 && v[0] == '+'), e, x);
        if (v.empty() || r.ec != std::errc() || r.ptr != e || !(x >= p.dmin && x <= p.dmax)) return false;
        p.d = x;
        return true;
    }
    case P_String: p.s = toUtf16(v); return true;
    default:
        for (const char* t : {"true", "1", "yes", "on"}) if (v == t) return p.b = true;
        for (const char* f : {"false", "0", "no", "off"}) if (v == f) return !(p.b = false);
        return false;
    }
}

// "--name value", "--name=value", "-n value"; a bool option alone means true. Answers an error text.
static std::string parse(CommandLineOptimizer* c, const std::vector<std::string>& args) {
    for (size_t k = 1; k < args.size(); k++) {
        const std::string& a = args[k];
        Param* p = nullptr;
        std::string value;
        bool hasValue = false;
        if (a.size() > 2 && a.compare(0, 2, "--") == 0) {
            size_t eq = a.find('=');
            std::string name = a.substr(2, eq == std::string::npos ? std::string::npos : eq - 2);
            if (eq != std::string::npos) { value = a.substr(eq + 1); hasValue = true; }
            for (Param& q : c->params)
                if (!p && q.name == name) p = &q;
        } else if (a.size() == 2 && a[0] == '-') {
            for (Param& q : c->params)
                if (!p && q.shortName && q.shortName == a[1]) p = &q;
        } else
            return "unexpected argument \"" + a + "\"";
        if (!p) return "unknown option \"" + a + "\"";
        if (p->type == P_Bool && !hasValue) value = "true";
        else if (!hasValue) {
            if (k + 1 >= args.size()) return "missing value for --" + p->name;
            value = args[++k];
        }
        if (!parseValue(*p, value)) return "invalid value \"" + value + "\" for --" + p->name;
        p->given = true;
    }
    return std::string();
}

// ---------------------------------------------------------------- cancelling with Ctrl+C
static std::atomic<bool> interrupted{false};
static void onInterrupt(int) { interrupted = true; }
bool cancelRequested(CommandLineOptimizer* c) {
    if (!c || !c->allowCancel || !interrupted.exchange(false)) return false;
    if (c->cancel) c->cancel();
    else c->opt->stopRequested = true;
    return true;
}

// ---------------------------------------------------------------- run
EXPORT BOOL8 CommandLineOptimizer_Run(void* p, int32_t argc, const char16_t* const* argv, intptr_t* exception) {
    if (exception) *exception = 0;
    CommandLineOptimizer* c = C(p);
    Optimizer* o = c->opt;
    std::vector<std::string> args;
    for (int32_t k = 0; k < argc; k++) args.push_back(toUtf8(argv[k]));
    c->program = args.empty() ? "optimizer" : args[0].substr(args[0].find_last_of("/\\") + 1);
    for (Param& q : c->params) q.given = false;
    Param &input = c->param("input"), &time = c->param("time"), &iterations = c->param("iterations");
    time.idef = o->Runtime;
    iterations.idef = o->NrMaxIterations;

    std::string error = parse(c, args);
    if (error.empty() && c->param("help").given && c->param("help").b) {
        usage(c);
        return 0;
    }
    for (const Param& q : c->params)
        if (error.empty() && q.mandatory && !q.given) error = "missing mandatory option --" + q.name;
    struct stat st;
    if (error.empty() && input.given && (stat(toUtf8(input.s).c_str(), &st) != 0 || !S_ISREG(st.st_mode)))
        error = "input file \"" + toUtf8(input.s) + "\" not found";
    if (!error.empty()) {
        line(c, "Error: " + error, true);
        usage(c);
        return 0;
    }

    // The program's own options go to its setters, given values or else the registered defaults.
    for (const Param& q : c->params) {
        if (q.engine || !(q.given || q.hasDefault)) continue;
        std::u16string name = toUtf16(q.name);
        switch (q.type) {
        case P_Int: if (c->setInt) c->setInt(name.c_str(), int32_t(q.given ? q.i : q.idef)); break;
        case P_Int64: if (c->setInt64) c->setInt64(name.c_str(), q.given ? q.i : q.idef); break;
        case P_String: if (c->setString) c->setString(name.c_str(), (q.given ? q.s : q.sdef).c_str()); break;
        case P_Double: if (c->setDouble) c->setDouble(name.c_str(), q.given ? q.d : q.ddef); break;
        case P_Bool: if (c->setBool) c->setBool(name.c_str(), q.given ? q.b : q.bdef); break;
        }
    }
    if (c->checkParameters && !c->checkParameters()) return 0;
    if (time.given) o->Runtime = int32_t(time.i);
    if (iterations.given) o->NrMaxIterations = int32_t(iterations.i);
    if (c->param("seed").given) {
        if (c->globalSeed) c->globalSeed(int32_t(c->param("seed").i));
        else Optimizer_StaticSetInitialSeed(int32_t(c->param("seed").i));
    }
    if (input.given) {
        if (c->inputSource) c->inputSource(input.s.c_str());
        else o->InputSource = toUtf8(input.s);
    }

    struct sigaction handler = {}, previous = {};
    handler.sa_handler = onInterrupt;
    if (c->allowCancel) sigaction(SIGINT, &handler, &previous);
    o->cl = c;
    bool ok = runOptimization(o, exception);
    o->cl = nullptr;
    if (c->allowCancel) sigaction(SIGINT, &previous, nullptr);
    if (exception && *exception) return 0;
    if (!ok) {
        line(c, "Error: no input data could be created" + (input.given ? " from \"" + toUtf8(input.s) + "\"" : std::string()), true);
        return 0;
    }

    if (c->printReason) c->printReason(o->terminationReason);
    else CommandLineOptimizer_DefaultPrintTerminationReason(c, o->terminationReason);
    if (c->printResult) c->printResult();
    else CommandLineOptimizer_DefaultPrintResult(c);
    if (c->param("statistics").given && c->param("statistics").b) {
        if (c->printStatistics) c->printStatistics();
        else CommandLineOptimizer_DefaultPrintSolvingUnitStatistics(c);
    }
    if (c->printSummary) c->printSummary();
    else CommandLineOptimizer_DefaultPrintSummary(c);
    return 1;
}

// ---------------------------------------------------------------- default printouts
void onBestFound(CommandLineOptimizer* c, double t, Solution* s, SolvingUnit* su) {
    if (!c) return;
    if (c->printBest) c->printBest(t, s->gch, su ? su->gch : 0);
    else CommandLineOptimizer_DefaultPrintBestSolution(c, t, s, su);
}
void onBestObjectiveFound(CommandLineOptimizer* c, double t, Solution* s, int32_t i, SolvingUnit* su) {
    if (!c) return;
    if (c->printBestObjective) c->printBestObjective(t, s->gch, i, su ? su->gch : 0);
    else CommandLineOptimizer_DefaultPrintBestSolutionObjective(c, t, s, i, su);
}

static std::string foundBy(double t, void* su) {
    return "[" + num(t, 3) + " s] new best solution (" + (su ? static_cast<SolvingUnit*>(su)->name : std::string("initial")) + ")";
}
EXPORT void CommandLineOptimizer_DefaultPrintBestSolution(void* p, double t, void* sol, void* su) {
    line(C(p), foundBy(t, su) + ": " + solutionText(static_cast<Solution*>(sol)));
}
EXPORT void CommandLineOptimizer_DefaultPrintBestSolutionObjective(void* p, double t, void* sol, int32_t i, void* su) {
    line(C(p), foundBy(t, su) + " for objective " + std::to_string(i) + ": " + solutionText(static_cast<Solution*>(sol)));
}

EXPORT void CommandLineOptimizer_DefaultPrintTerminationReason(void* p, int32_t reason) {
    static const char* const texts[] = {"none", "time limit reached", "termination value reached", "iteration limit reached",
        "relative time limit reached", "relative time since the last improvement reached", "value tailing off",
        "value trend tailing off", "stopped", "no active solving unit left", "paused", "no more solutions",
        "no initial solution", "the initial solution is illegal", "solving unit call limit reached"};
    line(C(p), std::string("Termination reason: ") + (reason >= 0 && reason <= TR_SolvingUnitCalls ? texts[reason] : "unknown"));
}

EXPORT void CommandLineOptimizer_DefaultPrintResult(void* p) {
    CommandLineOptimizer* c = C(p);
    Optimizer* o = c->opt;
    line(c, "Best solution: " + (o->best ? solutionText(o->best) : std::string("none (no valid solution found)")));
    if (!o->best && o->minInvalid) line(c, "Least invalid solution: " + solutionText(o->minInvalid));
    for (size_t i = 0; i < o->bestObjective.size(); i++)
        if (o->bestObjective[i]) line(c, "Best solution for objective " + std::to_string(i) + ": " + solutionText(o->bestObjective[i]));
}

EXPORT void CommandLineOptimizer_DefaultPrintSolvingUnitStatistics(void* p) {
    CommandLineOptimizer* c = C(p);
    Optimizer* o = c->opt;
    double total = 0;
    for (SolvingUnit* u : o->units) total += u->runtime;
    line(c, pad("Solving unit", 40) + "calls / improvements / equal / deteriorations / best / illegal / no move / exceptions / avg ms / time %");
    for (SolvingUnit* u : o->units)
        line(c, pad(u->name + (u->active ? "" : " (inactive)"), 40) + std::to_string(u->nrCalls) + " / " +
             std::to_string(u->nrImprovements) + " / " + std::to_string(u->nrEquality) + " / " +
             std::to_string(u->nrDeteriorations) + " / " + std::to_string(u->nrBestFound) + " / " +
             std::to_string(u->nrIllegal) + " / " + std::to_string(u->nrRejections) + " / " +
             std::to_string(u->nrExceptions) + " / " + num(u->nrCalls ? 1000 * u->runtime / u->nrCalls : 0, 3) + " / " +
             num(total > 0 ? 100 * u->runtime / total : 0, 1));
}

EXPORT void CommandLineOptimizer_DefaultPrintSummary(void* p) {
    CommandLineOptimizer* c = C(p);
    Optimizer* o = c->opt;
    line(c, "Summary: " + num(o->time, 2) + " s, " + std::to_string(o->nrIterations) + " iterations, " +
            std::to_string(o->nrSolvingUnitCalls) + " solving unit calls, " + std::to_string(o->nrBestSolutions) +
            " new best solutions");
    if (o->best) line(c, "Best value: " + num(o->best->value));
    else if (o->minInvalid) line(c, "No valid solution; least invalidity: " + num(o->minInvalid->invalidity));
    else line(c, "No solution");
}
