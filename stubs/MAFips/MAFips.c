/*
 * Stand-in for the native FIPS crypto module MAFips.dll (and the older MAFipsHelper.dll,
 * which exports the same entry points) that 012_NewCryptograph calls through
 * CydaNia.Security.Cryptography.Fips (Fips.cs). Mono resolves DllImport("MAFips.dll")
 * to libMAFips.so beside Cryptography.dll.
 *
 * It exports the entry points Fips.cs calls, with the buffer sizes its callers allocate,
 * and hands the work to OpenSSL's libcrypto:
 *   CryptGenRand        RAND_bytes (the caller's seed is fed to RAND_seed first)
 *   sha256              SHA-256, 32 bytes out
 *   aes_set_key         keeps a 128/192/256-bit AES key in the caller's 1024-byte context; 0 = ok
 *   aes_encrypt_padded  AES-CBC (zero IV); the input is padded up to a whole block with
 *                       k bytes of value k (none when it already is whole blocks) and one
 *                       clear byte holding k follows the cipher text: out = len rounded up + 1
 *                       (the caller gives len + 17 bytes)
 *   aes_decrypt_padded  the reverse; also takes whole-block cipher text without the trailing
 *                       byte (what CompatibleCryptoProvider keeps), whose padding is k bytes
 *                       of value k, 1..16. Bad length or padding gives a length of 0.
 *   des_set_key         keeps a DES key in the context; an 8-byte key is used as the same
 *                       key three times (triple DES EDE with equal keys is single DES)
 *   des_encrypt         one 8-byte block, ECB
 */
#include <string.h>
#include <openssl/evp.h>
#include <openssl/rand.h>

#define AES_BLOCK 16
#define DES_BLOCK 8

/* Lives in the caller's context memory (Fips.ContextLength = 1024 bytes). */
typedef struct
{
    unsigned int keyLength;
    unsigned char key[32];
} aes_context;

typedef struct
{
    unsigned char key[24];
} des_context;

unsigned int CryptGenRand(unsigned char *randomPointer, unsigned int randomLength, const void *seedPointer, int seedLength)
{
    if (seedPointer != NULL && seedLength > 0)
        RAND_seed(seedPointer, seedLength);
    if (RAND_bytes(randomPointer, (int)randomLength) != 1)
        return 0;
    return randomLength;
}

void sha256(const unsigned char *valuePointer, int valueLength, unsigned char *hashPointer)
{
    unsigned int hashLength = 0;
    EVP_Digest(valuePointer, (size_t)valueLength, hashPointer, &hashLength, EVP_sha256(), NULL);
}

int aes_set_key(void *contextPointer, const unsigned char *keyBuffer, unsigned int keyLength)
{
    aes_context *context = (aes_context *)contextPointer;

    if (keyLength != 16 && keyLength != 24 && keyLength != 32)
        return -1;
    memset(context, 0, sizeof(*context));
    context->keyLength = keyLength;
    memcpy(context->key, keyBuffer, keyLength);
    return 0;
}

static const EVP_CIPHER *aes_cbc(const aes_context *context)
{
    switch (context->keyLength)
    {
    case 16: return EVP_aes_128_cbc();
    case 24: return EVP_aes_192_cbc();
    case 32: return EVP_aes_256_cbc();
    }
    return NULL;
}

/* AES-CBC over whole blocks, no padding; returns 1 on success. */
static int aes_cbc_run(const aes_context *context, int encrypt, const unsigned char *in, int length, unsigned char *out)
{
    static const unsigned char iv[AES_BLOCK] = { 0 };
    const EVP_CIPHER *cipher = aes_cbc(context);
    EVP_CIPHER_CTX *cipherContext;
    int outLength = 0, ok;

    if (cipher == NULL)
        return 0;
    if (length == 0)
        return 1;
    cipherContext = EVP_CIPHER_CTX_new();
    if (cipherContext == NULL)
        return 0;
    ok = EVP_CipherInit_ex(cipherContext, cipher, NULL, context->key, iv, encrypt) == 1
        && EVP_CIPHER_CTX_set_padding(cipherContext, 0) == 1
        && EVP_CipherUpdate(cipherContext, out, &outLength, in, length) == 1
        && outLength == length;
    EVP_CIPHER_CTX_free(cipherContext);
    return ok;
}

void aes_encrypt_padded(void *contextPointer, const unsigned char *plainTextPointer, int plainTextLength, unsigned char *encryptedPointer, int *encryptedLengthPointer)
{
    int padLength = (AES_BLOCK - plainTextLength % AES_BLOCK) % AES_BLOCK;
    int paddedLength = plainTextLength + padLength;

    *encryptedLengthPointer = 0;
    if (plainTextLength < 0)
        return;
    memcpy(encryptedPointer, plainTextPointer, plainTextLength);
    memset(encryptedPointer + plainTextLength, padLength, padLength);
    if (!aes_cbc_run((const aes_context *)contextPointer, 1, encryptedPointer, paddedLength, encryptedPointer))
        return;
    encryptedPointer[paddedLength] = (unsigned char)padLength;
    *encryptedLengthPointer = paddedLength + 1;
}

void aes_decrypt_padded(void *contextPointer, const unsigned char *encryptedPointer, int encryptedLength, unsigned char *decryptedPointer, int *decryptedLengthPointer)
{
    int blockLength, padLength, i;

    *decryptedLengthPointer = 0;
    if (encryptedLength <= 0)
        return;
    blockLength = encryptedLength - encryptedLength % AES_BLOCK;
    if (encryptedLength % AES_BLOCK != 0 && encryptedLength % AES_BLOCK != 1)
        return;
    if (!aes_cbc_run((const aes_context *)contextPointer, 0, encryptedPointer, blockLength, decryptedPointer))
        return;

    if (encryptedLength % AES_BLOCK == 1)
    {
        padLength = encryptedPointer[blockLength];
        if (padLength >= AES_BLOCK || (padLength > 0 && blockLength == 0))
            return;
    }
    else
    {
        padLength = decryptedPointer[blockLength - 1];
        if (padLength < 1 || padLength > AES_BLOCK)
            return;
    }
    for (i = blockLength - padLength; i < blockLength; i++)
        if (decryptedPointer[i] != padLength)
            return;
    *decryptedLengthPointer = blockLength - padLength;
}

void des_set_key(void *contextPointer, const unsigned char *keyBuffer, unsigned int keyLength)
{
    des_context *context = (des_context *)contextPointer;

    memset(context, 0, sizeof(*context));
    if (keyLength >= 24)
        memcpy(context->key, keyBuffer, 24);
    else if (keyLength >= 16)
    {
        memcpy(context->key, keyBuffer, 16);
        memcpy(context->key + 16, keyBuffer, 8);
    }
    else if (keyLength >= 8)
    {
        memcpy(context->key, keyBuffer, 8);
        memcpy(context->key + 8, keyBuffer, 8);
        memcpy(context->key + 16, keyBuffer, 8);
    }
}

void des_encrypt(void *contextPointer, const unsigned char *plainTextPointer, unsigned char *encryptedPointer)
{
    des_context *context = (des_context *)contextPointer;
    EVP_CIPHER_CTX *cipherContext = EVP_CIPHER_CTX_new();
    int outLength = 0;

    if (cipherContext == NULL)
        return;
    if (EVP_EncryptInit_ex(cipherContext, EVP_des_ede3_ecb(), NULL, context->key, NULL) == 1
        && EVP_CIPHER_CTX_set_padding(cipherContext, 0) == 1)
        EVP_EncryptUpdate(cipherContext, encryptedPointer, &outLength, plainTextPointer, DES_BLOCK);
    EVP_CIPHER_CTX_free(cipherContext);
}
