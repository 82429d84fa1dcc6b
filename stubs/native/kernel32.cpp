// Stand-in for the Windows kernel32 functions LoadLibrary, GetProcAddress and FreeLibrary, which
// 002's OptimizerHelper imports with [DllImport("kernel32.dll")]; here over dlopen, dlsym and
// dlclose. The engine's Windows names OptimizationCore64.dll and OptimizationCore32.dll are mapped
// to libOptimizationCore.Interop.so in the folder of this library; other names are tried as given.
#include <dlfcn.h>
#include <cstdint>
#include <string>
#include <strings.h>

#define EXPORT extern "C" __attribute__((visibility("default")))

static std::string ownFolder() {
    Dl_info info;
    if (!dladdr(reinterpret_cast<void*>(&ownFolder), &info) || !info.dli_fname) return std::string();
    std::string path = info.dli_fname;
    size_t slash = path.rfind('/');
    return slash == std::string::npos ? std::string() : path.substr(0, slash + 1);
}

// Mono passes the strings of these imports (no CharSet) as UTF-8.
EXPORT void* LoadLibrary(const char* name) {
    if (!name) return nullptr;
    std::string file = name;
    std::string base = file.substr(file.find_last_of("/\\") + 1);
    if (!strcasecmp(base.c_str(), "OptimizationCore64.dll") || !strcasecmp(base.c_str(), "OptimizationCore32.dll"))
        file = ownFolder() + "libOptimizationCore.Interop.so";
    return dlopen(file.c_str(), RTLD_NOW);
}

EXPORT void* GetProcAddress(void* module, const char* name) { return module && name ? dlsym(module, name) : nullptr; }

EXPORT int32_t FreeLibrary(void* module) { return module && dlclose(module) == 0; }
