/* Stand-in for the native online library "Atlas" (libAtlas.so). */
