/*
 * Plain Exception subclass with a parameterless constructor and one that takes a message.
 */
namespace Ralroza {
    using System;
    public class UsefulFileException : Exception {

        public UsefulFileException() {
        }

        public UsefulFileException(string s) : base(s) {
        }
    } // UsefulFileException
} // Ralroza
