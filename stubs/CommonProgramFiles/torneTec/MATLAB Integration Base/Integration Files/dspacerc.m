% Stand-in for the torneTec MATLAB start hook that the integration copies to <matlabroot>\toolbox\local.
% $Revision: 1.0 $
disp('torneTec MATLAB integration loaded');
