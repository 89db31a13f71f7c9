/*
 * Declares one constant, LogNamePipe, a local Windows named-pipe path string.
 */
using System;
using CydaNia;

namespace CydaNia
{
    class Product
    {
        public const String LogNamePipe = "\\\\.\\pipe\\TMFDELOG_NamedPipe";
    }
}
