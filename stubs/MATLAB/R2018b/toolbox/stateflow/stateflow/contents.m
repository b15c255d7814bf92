% Stand-in for the Stateflow contents file; Stateflow is not installed on this machine.
% Stateflow Version 9.2 (R2018b) 24-Aug-2018
