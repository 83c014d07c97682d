/*
 * Names the eleven kinds of runtime check, such as preconditions and class invariants.
 */
namespace Ralroza {
  public enum DebugType {
    preConditions, postConditions, loopInvariants, loopVariants, specVariants, impVariants,
    embAsserts, postAsserts, lastChoices, classInvariants, constraints
  }
}
