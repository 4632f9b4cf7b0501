/* Stand-in for the native online library "Atlas" (libAtlas.so), which the game's C# wrappers reach
 * through [DllImport("Atlas")]. It answers as the online services do when they give nothing:
 * no ads, no purchase (failed transaction), not signed in, empty CRM config, store and leaderboards.
 * Browser, review, share, notification, permission and tracking calls are accepted and printed as one
 * line each on stdout ("[Atlas] name args"). Save/load of game files really write and read files under
 * the folder given by ATLAS_SetApplicationDataPath. Callbacks registered by function pointer are called
 * from ATLAS_Update, on the caller's thread. Gaia asset URL, leaderboard and server time, gender and
 * privacy policy answer a request timeout; Gaia authorize fails at once.
 * Only the ATLAS_Test_* setters, which nothing in the game calls, make an ad or a purchase succeed. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*cb_void)(void);
typedef void (*cb_str)(const char *);
typedef void (*cb_int)(int);
typedef void (*cb_int_str)(int, const char *);
typedef void (*cb_int_int)(int, int);
typedef void (*cb_int_str_str)(int, const char *, const char *);
typedef int (*cb_pointcut)(int, int, const char *);
typedef void (*cb_ads)(int, int, const char *);
typedef void (*cb_ads_error)(int, int, int, const char *);
typedef void (*cb_ads_reward)(int, int, int, int, const char *, const char *);
typedef void (*cb_iap)(const char *, int, const char *);

enum { SUCCESS = 0, BRIDGE_NOT_CREATED = 1, BRIDGE_ALREADY_CREATED = 2 };
enum { STATUS_INITIALIZED = 0, STATUS_CREATED = 16382, STATUS_INITIAL = 16383 };
enum { AD_INCENTIVISED = 3, PROVIDER_GLADS = 2, AVAILABLE = 2, AD_IS_NOT_READY = 10 };
enum { CRM_ACTION_GLADS_INCENTIVIZED_VIDEO = 22 };
enum { GAIA_REQUEST_TIMEOUT = 408 };

#define S(x) ((x) ? (x) : "")

static void say(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    fputs("[Atlas] ", stdout);
    vprintf(fmt, ap);
    fputc('\n', stdout);
    fflush(stdout);
    va_end(ap);
}

/* ---- state ---- */
static int s_status = STATUS_INITIAL;
static char s_dataPath[1024];
static int s_storageGranted, s_micGranted;
static void *s_bridgeInitCb, *s_pointcutCb, *s_configRefreshedCb, *s_iapCb;
static void *s_adCheckCb, *s_adViewCb, *s_adFinishedCb, *s_adRewardCb;
static void *s_adLoadedCb, *s_adErrorCb, *s_adClickedCb, *s_adRequestCb, *s_adChangeProviderCb, *s_adRedirectCb,
            *s_adResumedMusicCb, *s_mraidExpandCb, *s_adPauseMusicCb, *s_mraidClosedCb;
/* test-only answers */
static int s_testRewardedAd, s_testPurchasePaid;
static char s_testRewardName[64] = "reward";
static char s_iapItems[8192] = "{\"items\":[]}";
static const char *s_emptyStore = "{\"items\":[]}";

/* ---- callbacks waiting for ATLAS_Update ---- */
enum { EV_BRIDGE_INIT, EV_VOID, EV_POINTCUT, EV_INT, EV_INT_INT, EV_INT_STR, EV_INT_STR_STR, EV_STR, EV_ADS, EV_ADS_REWARD, EV_IAP };
typedef struct { int kind; void *fp; int a, b, c, d; char s1[512], s2[256]; } event_t;
#define MAX_EVENTS 64
static event_t s_events[MAX_EVENTS];
static int s_eventCount;

static void post(int kind, void *fp, int a, int b, int c, int d, const char *s1, const char *s2)
{
    if (!fp || s_eventCount >= MAX_EVENTS)
        return;
    event_t *e = &s_events[s_eventCount++];
    e->kind = kind; e->fp = fp; e->a = a; e->b = b; e->c = c; e->d = d;
    snprintf(e->s1, sizeof e->s1, "%s", S(s1));
    snprintf(e->s2, sizeof e->s2, "%s", S(s2));
}

static int registered(void) { return s_status == STATUS_INITIAL ? BRIDGE_NOT_CREATED : SUCCESS; }
#define REGISTER(name, var) static void *var; int name(void *fp) { var = fp; return registered(); }

/* ---- bridge ---- */
int ATLAS_CreateFromJson(const char *settings)
{
    (void)settings;
    if (s_status != STATUS_INITIAL)
        return BRIDGE_ALREADY_CREATED;
    s_status = STATUS_CREATED;
    return SUCCESS;
}

int ATLAS_InitializeBridge(void *fp)
{
    s_bridgeInitCb = fp;
    if (s_status == STATUS_INITIAL)
        return BRIDGE_NOT_CREATED;
    s_status = STATUS_INITIALIZED;
    post(EV_BRIDGE_INIT, fp, 0, 0, 0, 0, "Bridge initialized", NULL);
    return SUCCESS;
}

void ATLAS_Update(unsigned int dtMs)
{
    (void)dtMs;
    event_t due[MAX_EVENTS];
    int n = s_eventCount;
    memcpy(due, s_events, sizeof(event_t) * n);
    s_eventCount = 0; /* callbacks may post more: they run on the next update */
    for (int i = 0; i < n; i++) {
        event_t *e = &due[i];
        switch (e->kind) {
        case EV_BRIDGE_INIT: ((cb_str)e->fp)(e->s1); break;
        case EV_VOID: ((cb_void)e->fp)(); break;
        case EV_POINTCUT: ((cb_pointcut)e->fp)(e->a, e->b, e->s1); break;
        case EV_INT: ((cb_int)e->fp)(e->a); break;
        case EV_INT_INT: ((cb_int_int)e->fp)(e->a, e->b); break;
        case EV_INT_STR: ((cb_int_str)e->fp)(e->a, e->s1); break;
        case EV_INT_STR_STR: ((cb_int_str_str)e->fp)(e->a, e->s1, e->s2); break;
        case EV_STR: ((cb_str)e->fp)(e->s1); break;
        case EV_ADS: ((cb_ads)e->fp)(e->a, e->b, e->s1); break;
        case EV_ADS_REWARD: ((cb_ads_reward)e->fp)(e->a, e->b, e->c, e->d, e->s2, e->s1); break;
        case EV_IAP: ((cb_iap)e->fp)(e->s1, e->a, e->s2); break;
        }
    }
}

int ATLAS_GetStatus(void) { return s_status; }
int ATLAS_Pause(void) { return SUCCESS; }
int ATLAS_Resume(void) { return SUCCESS; }
int ATLAS_Destroy(void) { s_status = STATUS_INITIAL; s_eventCount = 0; return SUCCESS; }
void ATLAS_EnableCustomLogs(void *cb) { (void)cb; }
REGISTER(ATLAS_RegisterReadStreamingAssetCallback, s_readStreamingAssetCb)
void ATLAS_RegisterUserMusicStatusChanged(void *fp) { (void)fp; }
int ATLAS_SetGameLanguage(const char *iso) { (void)iso; return SUCCESS; }
int ATLAS_SetApplicationDataPath(const char *path)
{
    snprintf(s_dataPath, sizeof s_dataPath, "%s", S(path));
    return SUCCESS;
}
int ATLAS_IsUserMusicIsPlaying(void) { return 0; }
int ATLAS_CanUseSystemRateGameFunction(void) { return 0; }
int ATLAS_RequestStoragePermission(void) { say("RequestStoragePermission"); return s_storageGranted = 1; }
int ATLAS_IsStoragePermissionEnabled(void) { return s_storageGranted; }
int ATLAS_RequestMicrophonePermission(void) { say("RequestMicrophonePermission"); return s_micGranted = 1; }
int ATLAS_IsMicrophonePermissionEnabled(void) { return s_micGranted; }
void ATLAS_NativeShare(const char *body, const char *subject, const char *url, const char *filePath,
                       const char *mimeType, int chooser, const char *chooserText)
{
    say("NativeShare %s | %s | %s | %s | %s | %d | %s", S(body), S(subject), S(url), S(filePath), S(mimeType), chooser, S(chooserText));
}
int ATLAS_GetIxtarexShopDownloadLinkBufferSize(int isBeta) { (void)isBeta; return 0; }
void ATLAS_GetIxtarexShopDownloadLink(char *link, int size, int isBeta) { (void)isBeta; if (link && size > 0) link[0] = 0; }

/* ---- CRM: pointcuts accepted, no ad unless a test made a rewarded ad available ---- */
int ATLAS_RegisterTriggerPointcutCallback(void *fp) { s_pointcutCb = fp; return registered(); }
int ATLAS_RegisterConfigRefreshedCallback(void *fp) { s_configRefreshedCb = fp; return registered(); }
int ATLAS_CrmRefreshConfigs(void)
{
    post(EV_VOID, s_configRefreshedCb, 0, 0, 0, 0, NULL, NULL);
    return SUCCESS;
}
int ATLAS_CrmTriggerPointcut(const char *location, const char *p1n, const char *p1v, const char *p2n,
                             const char *p2v, const char *p3n, const char *p3v)
{
    say("CrmTriggerPointcut %s %s=%s %s=%s %s=%s", S(location), S(p1n), S(p1v), S(p2n), S(p2v), S(p3n), S(p3v));
    if (s_testRewardedAd) {
        char json[512];
        snprintf(json, sizeof json, "{\"ads_location\":\"%s\"}", S(location));
        post(EV_POINTCUT, s_pointcutCb, CRM_ACTION_GLADS_INCENTIVIZED_VIDEO, 1, 0, 0, json, NULL);
    }
    return SUCCESS;
}
int ATLAS_CrmCheckActionAvailable(const char *l, const char *a, const char *b, const char *c, const char *d,
                                  const char *e, const char *f)
{
    (void)l; (void)a; (void)b; (void)c; (void)d; (void)e; (void)f;
    return 0;
}

/* ---- Gaia: not signed in, empty config and leaderboards ---- */
REGISTER(ATLAS_RegisterGaiaInitCallback, s_gaiaInitCb)
REGISTER(ATLAS_RegisterGaiaListDatacentersCallback, s_listDatacentersCb)
void *ATLAS_GetCredential(void) { return NULL; }
int ATLAS_GaiaAuthorize(const char *scope, int isAsync, void *cb) { (void)scope; (void)isAsync; (void)cb; return 1; }
int ATLAS_GetCrmConfig(const char *selector, void *cb)
{
    (void)selector;
    post(EV_INT_STR, cb, 1, 0, 0, 0, "{}", NULL);
    return SUCCESS;
}
static int timed_out(void *cb) { post(EV_INT_STR, cb, GAIA_REQUEST_TIMEOUT, 0, 0, 0, "", NULL); return SUCCESS; }
int ATLAS_GetServerTimestamp(void *cb) { post(EV_INT_INT, cb, GAIA_REQUEST_TIMEOUT, 0, 0, 0, NULL, NULL); return SUCCESS; }
int ATLAS_GetLeaderboard(int type, const char *name, int sort, int offset, int limit, int aroundMe, int distance,
                         int isAsync, void *cb)
{
    (void)type; (void)name; (void)sort; (void)offset; (void)limit; (void)aroundMe; (void)distance; (void)isAsync;
    return timed_out(cb);
}
int ATLAS_GetAssetURL(const char *assetId, void *cb) { (void)assetId; return timed_out(cb); }
int ATLAS_GetServiceURLBufferSize(const char *service) { (void)service; return 0; }
int ATLAS_GetServiceURL(const char *service, char *url, int size) { (void)service; if (url && size > 0) url[0] = 0; return 1; }
int ATLAS_OsirisImportFriends(const char *secret) { (void)secret; return 1; }
int ATLAS_GetVersionUpdateStatus(void) { return 0; }
int ATLAS_GetDataCenterIDBufferSize(void) { return 0; }
void ATLAS_GetDataCenterID(char *id, int size) { if (id && size > 0) id[0] = 0; }
int ATLAS_SetDataCenter(const char *dc) { say("SetDataCenter %s", S(dc)); return SUCCESS; }
int ATLAS_ResetDataCenter(void) { say("ResetDataCenter"); return SUCCESS; }

/* ---- user profile / device ---- */
int ATLAS_SetUserGender(unsigned int gender, int isAsync, void *cb) { (void)gender; (void)isAsync; post(EV_INT, cb, GAIA_REQUEST_TIMEOUT, 0, 0, 0, NULL, NULL); return SUCCESS; }
int ATLAS_GetPrivacyPolicy(const char *country, int age, void *cb) /* an empty answer: the game reads its fields */
{
    (void)country; (void)age;
    post(EV_INT_STR, cb, GAIA_REQUEST_TIMEOUT, 0, 0, 0, "{}", NULL);
    return SUCCESS;
}
static void locale_part(char *out, int country)
{
    const char *lang = getenv("LANG");
    strcpy(out, country ? "US" : "en");
    if (lang && strlen(lang) >= 5 && lang[2] == '_') {
        out[0] = lang[country ? 3 : 0];
        out[1] = lang[country ? 4 : 1];
    }
}
void ATLAS_GetCountryCode(char *code) { if (code) locale_part(code, 1); }
int ATLAS_GetDeviceLanguageBufferSize(void) { return 3; }
int ATLAS_GetDeviceLanguage(char *buf, int size)
{
    if (!buf || size < 3)
        return 0;
    locale_part(buf, 0);
    return 1;
}

/* ---- social (GLSocial): nobody is logged in ---- */
int ATLAS_GLSocialIsLoggedIn(int sns) { (void)sns; return 0; }
int ATLAS_RegisterAutoLoginCompletedCallback(int sns, void *cb) { (void)sns; (void)cb; return registered(); }
void ATLAS_RegisterFbLoginGaiaResultCallback(void *fp) { (void)fp; }
int ATLAS_GLSocialLogin(int sns, void *cb) { say("GLSocialLogin %d", sns); post(EV_INT_STR, cb, 0, 0, 0, 0, "Login failed: service unavailable", NULL); return SUCCESS; }
int ATLAS_GLSocialLogout(int sns, void *cb) { (void)sns; post(EV_INT_STR, cb, 0, 0, 0, 0, "", NULL); return SUCCESS; }
int ATLAS_GLSocialGetAccessToken(int sns, void *cb) { (void)sns; post(EV_STR, cb, 0, 0, 0, 0, "", NULL); return SUCCESS; }
static int not_logged_in3(void *cb) { post(EV_INT_STR_STR, cb, 0, 0, 0, 0, "", "Not logged in"); return SUCCESS; }
int ATLAS_GLSocialGetUserId(int sns, void *cb) { (void)sns; return not_logged_in3(cb); }
int ATLAS_GLSocialGetUserName(int sns, void *cb) { (void)sns; return not_logged_in3(cb); }
int ATLAS_GLSocialGetUserAvatar(int sns, void *cb) { (void)sns; return not_logged_in3(cb); }
static int failed(void *cb) { post(EV_INT, cb, 0, 0, 0, 0, NULL, NULL); return SUCCESS; }
int ATLAS_GLSocialPostLeaderboardScore(int sns, const char *id, int score, void *cb) { (void)sns; (void)id; (void)score; return failed(cb); }
int ATLAS_GLSocialPostAchievement(int sns, const char *id, void *cb) { (void)sns; (void)id; return failed(cb); }
int ATLAS_GLSocialChangeAchievement(int sns, const char *id, int score, void *cb) { (void)sns; (void)id; (void)score; return failed(cb); }
int ATLAS_GLSocialResetAchievements(int sns, void *cb) { (void)sns; return failed(cb); }
int ATLAS_GLSocialShowAllAchievements(int sns, void *cb) { (void)sns; return failed(cb); }
int ATLAS_GLSocialShowLeaderboardById(int sns, const char *id, void *cb) { (void)sns; (void)id; return failed(cb); }
int ATLAS_GLSocialGetLeaderboards(int sns, void *cb) { (void)sns; post(EV_INT_STR, cb, 0, 0, 0, 0, "", NULL); return SUCCESS; }
int ATLAS_GLSocialFbPostToWall(const char *msg, const char *link, const char *title, const char *picture,
                               const char *description, const char *actionLabel, const char *gameName, void *cb)
{
    say("GLSocialFbPostToWall %s | %s | %s", S(msg), S(link), S(title));
    (void)picture; (void)description; (void)actionLabel; (void)gameName;
    post(EV_INT_STR, cb, 0, 0, 0, 0, "Not logged in", NULL);
    return SUCCESS;
}
int ATLAS_GetFacebookUserIDBufferSize(void) { return 0; }
int ATLAS_GetFacebookUserID(char *id, int size) { if (id && size > 0) id[0] = 0; return 0; }

/* ---- ads: no ad, unless a test made a rewarded ad available ---- */
#define ADS_REGISTER(name, var) void name(void *cb) { var = cb; }
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdLoaded, s_adLoadedCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdView, s_adViewCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdError, s_adErrorCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdClicked, s_adClickedCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdFinished, s_adFinishedCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdRequest, s_adRequestCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdChangeProvider, s_adChangeProviderCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdCheckAdAvailable, s_adCheckCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnIncentivizedAdReward, s_adRewardCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdInGameRedirectTo, s_adRedirectCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdHasResumedUserMusic, s_adResumedMusicCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnMRAIDBannerWillExpand, s_mraidExpandCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnAdWillPauseUserMusic, s_adPauseMusicCb)
ADS_REGISTER(ATLAS_AdsManager_Register_OnMRAIDBannerWasClosed, s_mraidClosedCb)
int GLAds_Unity_Set_Callback_LockOrientation(void *cb) { (void)cb; return SUCCESS; }
int GLAds_Unity_Set_Callback_RestoreOrientation(void *cb) { (void)cb; return SUCCESS; }
int ATLAS_GLAds_OnBackPressed(void) { return 0; }
int ATLAS_GLAds_GetBannerSize(int *w, int *h, int rw, int rh) { (void)rw; (void)rh; *w = 0; *h = 0; return SUCCESS; }
int ATLAS_AdsManager_GetBannerSize(int *x, int *y) { *x = 0; *y = 0; return SUCCESS; }

int ATLAS_AdsManager_CheckAdAvailable(int adType, const char *location)
{
    if (adType != AD_INCENTIVISED || !s_testRewardedAd)
        return AD_IS_NOT_READY;
    post(EV_ADS, s_adCheckCb, adType, AVAILABLE, 0, 0, location, NULL);
    return SUCCESS;
}
int ATLAS_AdsManager_ShowIncentivized(const char *location, int waitForDelivery)
{
    (void)waitForDelivery;
    say("AdsManager_ShowIncentivized %s", S(location));
    if (!s_testRewardedAd)
        return AD_IS_NOT_READY;
    post(EV_ADS, s_adViewCb, AD_INCENTIVISED, PROVIDER_GLADS, 0, 0, location, NULL);
    post(EV_ADS_REWARD, s_adRewardCb, AD_INCENTIVISED, PROVIDER_GLADS, 1, 1, location, s_testRewardName);
    post(EV_ADS, s_adFinishedCb, AD_INCENTIVISED, PROVIDER_GLADS, 0, 0, location, NULL);
    return SUCCESS;
}
int ATLAS_AdsManager_ShowInterstitial(const char *location) { say("AdsManager_ShowInterstitial %s", S(location)); return AD_IS_NOT_READY; }
int ATLAS_AdsManager_ShowBanner(const char *location, int x, int y, int anchor) { (void)x; (void)y; (void)anchor; say("AdsManager_ShowBanner %s", S(location)); return AD_IS_NOT_READY; }
int ATLAS_AdsManager_ShowNativeAds(const char *location, unsigned x, unsigned y, unsigned sx, unsigned sy, int w, int h, const char *layout)
{
    (void)x; (void)y; (void)sx; (void)sy; (void)w; (void)h; (void)layout;
    say("AdsManager_ShowNativeAds %s", S(location));
    return AD_IS_NOT_READY;
}
int ATLAS_AdsManager_HideAd(int adType) { (void)adType; return SUCCESS; }

/* ---- IAP: purchases answer unpaid (failed transaction) ---- */
int ATLAS_RegisterTransactionCompletedCallback(void *fp) { s_iapCb = fp; return registered(); }
int ATLAS_ComputeAndGetIAPDataSize(void) { return (int)strlen(s_iapItems) + 1; }
int ATLAS_GetIAPData(char *buf, int size)
{
    if (!buf || size < (int)strlen(s_iapItems) + 1)
        return 0;
    strcpy(buf, s_iapItems);
    return (int)strlen(s_iapItems) + 1;
}
int ATLAS_IAPBuy(const char *id)
{
    say("IAPBuy %s", S(id));
    if (s_testPurchasePaid)
        post(EV_IAP, s_iapCb, 0, 0, 0, 0, id, "Transaction completed");
    else
        post(EV_IAP, s_iapCb, 1, 0, 0, 0, id, "Transaction failed: payment not completed");
    return SUCCESS;
}
int ATLAS_RestorePurchases(void) { say("RestorePurchases"); return SUCCESS; }

/* ---- offline store: empty ---- */
int ATLAS_ComputeAndGetOfflineStoreDataSize(void) { return (int)strlen(s_emptyStore) + 1; }
int ATLAS_GetOfflineStoreData(char *buf, int size)
{
    if (!buf || size < (int)strlen(s_emptyStore) + 1)
        return 0;
    strcpy(buf, s_emptyStore);
    return (int)strlen(s_emptyStore) + 1;
}

/* ---- IGP / in-game browser ---- */
REGISTER(ATLAS_RegisterIGPFreeGamesStatusChanged, s_igpStatusCb)
int ATLAS_LaunchIGP(void) { say("LaunchIGP"); return SUCCESS; }
int ATLAS_ShowPrivacyPolicy(void) { say("ShowPrivacyPolicy"); return SUCCESS; }
int ATLAS_ShowEULA(void) { say("ShowEULA"); return SUCCESS; }
int ATLAS_ShowTermsOfUse(void) { say("ShowTermsOfUse"); return SUCCESS; }
int ATLAS_ShowCustomerCare(void) { say("ShowCustomerCare"); return SUCCESS; }
int ATLAS_IGBOpenURL(const char *url, int isExternal) { say("IGBOpenURL %s %d", S(url), isExternal); return SUCCESS; }
int ATLAS_ShowGameReview(int useExternal) { say("ShowGameReview %d", useExternal); return SUCCESS; }
void ATLAS_ShowGameUpdateVersion(int useExternal) { say("ShowGameUpdateVersion %d", useExternal); }
void ATLAS_ShowFacebookPage(int useExternal) { say("ShowFacebookPage %d", useExternal); }

/* ---- push notifications ---- */
int ATLAS_SendLocalNotification(const char *subject, const char *body, const char *type, unsigned int delay, const char *sound)
{
    say("SendLocalNotification %s | %s | %s | %u | %s", S(subject), S(body), S(type), delay, S(sound));
    return SUCCESS;
}
int ATLAS_RegisterForPushNotifications(void) { say("RegisterForPushNotifications"); return SUCCESS; }
void ATLAS_CancelAllLocalNotifications(void) { say("CancelAllLocalNotifications"); }
void ATLAS_AskForNotificationPermission(void) { say("AskForNotificationPermission"); }

/* ---- tracking ---- */
int ATLAS_AddTrackingEvent(const char *json) { say("AddTrackingEvent %s", S(json)); return SUCCESS; }

/* ---- save games: files under the application data path ---- */
static void save_path(char *out, size_t size, const char *name)
{
    snprintf(out, size, "%s%s%s", s_dataPath, s_dataPath[0] ? "/" : "", S(name));
}
int ATLAS_SaveGame(const char *name, const char *data, int dataSize)
{
    (void)dataSize; /* the managed side counts chars; the UTF-8 text is written whole */
    char path[2048];
    save_path(path, sizeof path, name);
    FILE *f = fopen(path, "wb");
    if (!f)
        return 1;
    size_t len = strlen(S(data));
    int ok = fwrite(S(data), 1, len, f) == len;
    return (fclose(f) == 0 && ok) ? 0 : 1;
}
int ATLAS_LoadGame(const char *name, char **data, int *dataSize)
{
    static char *s_loaded; /* owned here, kept until the next load */
    char path[2048];
    save_path(path, sizeof path, name);
    FILE *f = fopen(path, "rb");
    if (!f)
        return 1;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    fseek(f, 0, SEEK_SET);
    free(s_loaded);
    s_loaded = malloc(len + 1);
    long got = s_loaded ? (long)fread(s_loaded, 1, len, f) : -1;
    fclose(f);
    if (got != len)
        return 1;
    s_loaded[len] = 0;
    *data = s_loaded;
    *dataSize = (int)len;
    return 0;
}

/* ---- test-only setters (nothing in the game or the start calls them) ---- */
void ATLAS_Test_SetRewardedAdAvailable(int available) { s_testRewardedAd = available; }
void ATLAS_Test_SetPurchaseAnswer(int paid) { s_testPurchasePaid = paid; }
void ATLAS_Test_SetRewardName(const char *name) { snprintf(s_testRewardName, sizeof s_testRewardName, "%s", name); }
void ATLAS_Test_SetIAPItems(const char *json) { snprintf(s_iapItems, sizeof s_iapItems, "%s", json ? json : "{\"items\":[]}"); }
